/*
 * Compiles a table lookup that reads a whole table entry at once, spreading it over up to three
 * return operands (high, medium, low). collectInformation and validate skip null operands, but
 * validate then reads row and col directly and checks that the non-null returns add up to 12 or 16
 * bits. codegen first turns the return operands, high to low, into page and name arguments with
 * ConvertToArgs. It then chooses TableGetX or TableGet for constant indexes, TableGet2X when any
 * 8-bit pair is involved, and TableGet2R for plain registers. calcRefCount counts one use of the
 * table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    class StepSystemFunctionTableAll : StepSystemFunction
    {
        string tableName;
        /// <summary>
        /// Return operands may be left null. Null ones are skipped when resolving and validating,
        /// and when codegen builds its shared return arguments.
        /// </summary>
        NY9TOperand row, col, retL, retM, retH;

        public StepSystemFunctionTableAll()
            : base()
        {
        }

        public string TableName { get { return this.tableName; } set { this.tableName = value; } }
        public NY9TOperand Row { get { return this.row; } set { this.row = value; } }
        public NY9TOperand Col { get { return this.col; } set { this.col = value; } }
        public NY9TOperand ReturnL { get { return this.retL; } set { this.retL = value; } }
        public NY9TOperand ReturnM { get { return this.retM; } set { this.retM = value; } }
        public NY9TOperand ReturnH { get { return this.retH; } set { this.retH = value; } }

        public override void collectInformation(IServiceProvider provider)
        {
            IOperandService opSvc = provider.GetService<IOperandService>();
            if (row != null)
            {
                opSvc.findOperand(row);
            }
            if (col != null)
            {
                opSvc.findOperand(col);
            }
            if (retL != null)
            {
                opSvc.findOperand(retL);
            }
            if (retM != null)
            {
                opSvc.findOperand(retM);
            }
            if (retH != null)
            {
                opSvc.findOperand(retH);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            ITableService tableSvc = provider.GetService<ITableService>();
            IOperandService opSvc = provider.GetService<IOperandService>();

            // Unlike the single-part lookup, one error name, Table, covers every interrupt use.
            if (InInterrupt)
            {
                ec.Add(Location, QCodeErrorId.FUNCTION_CANNOT_USE_IN_INTERRUPT, "Table");
            }

            //Table not exist
            if (!tableSvc.Contains(tableName.ToLower()))
            {
                // Operand, width and range checks run only when the lower-cased name is found.
                ec.Add(Location, QCodeErrorId.TABLE_NOT_EXISTS, tableName);
                return;
            }

            if (row != null)
            {
                opSvc.validateOperand(ec, row);
            }
            if (col != null)
            {
                opSvc.validateOperand(ec, col);
            }
            if (retL != null)
            {
                opSvc.validateOperand(ec, retL);
            }
            if (retM != null)
            {
                opSvc.validateOperand(ec, retM);
            }
            if (retH != null)
            {
                opSvc.validateOperand(ec, retH);
            }

            // From here on, row and col are read directly. Each must be a number, a register or an
            // 8-bit pair.
            if (row.NY9TType != NY9TSymbolType.NUMBER && row.NY9TType != NY9TSymbolType.REGISTER && row.NY9TType != NY9TSymbolType.REGISTER8)
            {
                ec.Add(row.Location, QCodeErrorId.TABLE_INVALID_ROW_OR_COL);
            }
            if (col.NY9TType != NY9TSymbolType.NUMBER && col.NY9TType != NY9TSymbolType.REGISTER && col.NY9TType != NY9TSymbolType.REGISTER8)
            {
                ec.Add(col.Location, QCodeErrorId.TABLE_INVALID_ROW_OR_COL);
            }

            // A type mismatch between row and col is reported only if one of them has the general
            // Type UNDEFINED, not on the NUMBER test used by the single-part lookup.
            if (row.NY9TType != col.NY9TType)
            {
                if (row.Type == SymbolType.UNDEFINED || col.Type == SymbolType.UNDEFINED)
                    ec.Add(TextLocationUtil.Merge(col.Location, row.Location), QCodeErrorId.TABLE_TWO_MIX);
            }

            // Non-null returns are taken high, medium, low, and their BitWidth sum must be 12 or
            // 16. Three operands of width 4 give 12 and pass; any other total flags the span from
            // the first to the last of them.
            var retOperands = (new NY9TOperand[] { retH, retM, retL }).Where(o => o != null);
            switch (retOperands.Sum(o => o.BitWidth))
            {
                case 16:
                    break;
                case 12:
                    break;
                default:
                    ec.Add(TextLocationUtil.Merge(retOperands.First().Location, retOperands.Last().Location), QCodeErrorId.TABLE_INVALID_ROW_OR_COL);
                    break;
            }

            // Constant indexes at or above the table size are flagged at the step's own location,
            // quoting the largest allowed index, e.g. 3 for a 4-column table.
            if (tableSvc.Contains(tableName))
            {
                NY9TQCodeTable table = tableSvc.GetTable(tableName);
                if (row.NY9TType == NY9TSymbolType.NUMBER)
                {
                    if (row.NumberValue >= table.Row)
                    {
                        ec.Add(Location, QCodeErrorId.TABLE_OVER_RANGE, "row", (table.Row - 1).ToString());
                    }
                }
                if (col.NY9TType == NY9TSymbolType.NUMBER)
                {
                    if (col.NumberValue >= table.Col)
                    {
                        ec.Add(Location, QCodeErrorId.TABLE_OVER_RANGE, "colume", (table.Col - 1).ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Adds one use of the table, by name, after the base count.
        /// </summary>
        public override void calcRefCount(IServiceProvider provider)
        {
            base.calcRefCount(provider);
            provider.GetService<ITableService>().AddRefCount(tableName);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            IOptionService optionSvc = provider.GetService<IOptionService>();
            IRegisterService regSvc = provider.GetService<IRegisterService>();
            NY9TQCodeTable table = provider.GetService<ITableService>().GetTable(tableName);

            //Pre-defined Arguments
            var args = new List<INyasmExpression>();
            // args collects page and name entries for the returns, high first: two entries for a
            // register, four for an 8-bit pair. Its count later selects the layout; for example,
            // three registers give 6, and an 8-bit pair plus two registers give 8.
            foreach (var op in new[] { retH, retM, retL }.Where(o => o != null).OfType<NY9TOperand>())
            {
                args.AddRange(ConvertToArgs(op, provider));
            }

            if (row.NY9TType == NY9TSymbolType.NUMBER && col.NY9TType == NY9TSymbolType.NUMBER)
            {
                // Tables with more than 16 rows or columns use TableGetX. There, each constant
                // index is split into value >> 4 (or 1023 when that is zero) and value & 0xF, so
                // column 35 becomes 2 and 3, and column 5 becomes 1023 and 5.
                if (table.Row > 16 || table.Col > 16)
                {
                    // With 6 return entries, two 1023 values are put first, so the return part is
                    // 8 entries long, the same as when there are 8 entries.
                    if (args.Count == (3 * 2))
                    {
                        args.InsertRange(0, new[] { CodegenHelper.AsExpression(1023), CodegenHelper.AsExpression(1023) });
                    }

                    return new NyasmCommand("TableGetX", new NyasmExpressionCollection()
                        .Add(CodegenHelper.AsExpression(RenderFormat.TABLE_PREFIX + TableName),
                            CodegenHelper.AsExpression(table.Col),
                            CodegenHelper.AsExpression(table.Row),
                            col.NumberValue >> 4 == 0 ? CodegenHelper.AsExpression(1023) : CodegenHelper.AsExpression(col.NumberValue >> 4),
                            CodegenHelper.AsExpression(col.NumberValue & 0xF),
                            row.NumberValue >> 4 == 0 ? CodegenHelper.AsExpression(1023) : CodegenHelper.AsExpression(row.NumberValue >> 4),
                            CodegenHelper.AsExpression(row.NumberValue & 0xF))
                        .Add(args));
                }
                else
                {
                    // Small tables use TableGet with the indexes passed whole. With 8 return
                    // entries, the first two (page and name of the first return operand) go into a
                    // preceding Ri_Data command together with 0, and TableGet gets the other 6.
                    NyasmCodeCollection codes = new NyasmCodeCollection();
                    if (args.Count == (3 * 2 + 2))
                    {
                        codes.AddCode(new NyasmCommand("Ri_Data", args[0], args[1], CodegenHelper.AsExpression(0)));
                    }

                    codes.AddCode(new NyasmCommand("TableGet",
                        new NyasmExpressionCollection()
                            .Add(CodegenHelper.AsExpression(RenderFormat.TABLE_PREFIX + TableName),
                                CodegenHelper.AsExpression(table.Col),
                                CodegenHelper.AsExpression(table.Row),
                                CodegenHelper.AsExpression(col.NumberValue),
                                CodegenHelper.AsExpression(row.NumberValue)
                                )
                            .Add(args.Count == 3 * 2 + 2 ? args.Skip(2) : args)));

                    return codes;
                }
            }
            else if (row.NY9TType == NY9TSymbolType.REGISTER8 || col.NY9TType == NY9TSymbolType.REGISTER8 || retH?.NY9TType == NY9TSymbolType.REGISTER8 || retM?.NY9TType == NY9TSymbolType.REGISTER8 || retL?.NY9TType == NY9TSymbolType.REGISTER8)
            {
                // At least one 8-bit pair is present. Indexes are added column then row: a plain
                // register as two 1023 values plus its page and name, an 8-bit pair as its four
                // entries, and a constant index as nothing.
                List<INyasmExpression> argsR = new List<INyasmExpression>();
                foreach (var op in new[] { col, row })
                {
                    if (op.NY9TType == NY9TSymbolType.REGISTER)
                    {
                        argsR.Add(CodegenHelper.AsExpression(1023));
                        argsR.Add(CodegenHelper.AsExpression(1023));
                        argsR.AddRange(ConvertToArgs(op, provider));
                    }
                    else if (op.NY9TType == NY9TSymbolType.REGISTER8)
                    {
                        argsR.AddRange(ConvertToArgs(op, provider));
                    }
                }

                // Two 1023 values are placed between the index and return arguments unless the
                // returns already have 8 entries.
                return new NyasmCommand("TableGet2X",
                    new NyasmExpressionCollection()
                        .Add(CodegenHelper.AsExpression(RenderFormat.TABLE_PREFIX + TableName),
                            CodegenHelper.AsExpression(table.Col),
                            CodegenHelper.AsExpression(table.Row))
                        .Add(argsR)
                        .Add(args.Count == 3 * 2 + 2 ? new INyasmExpression[] { } : new[] { CodegenHelper.AsExpression(1023), CodegenHelper.AsExpression(1023) })
                        .Add(args)
                    );
            }
            else
            {
                // Plain-register case: TableGet2R takes col, row, high, medium and low in that
                // order, so all three return operands are used here.
                Register col = regSvc.GetRegisterByName(this.col.RegisterValue);
                Register row = regSvc.GetRegisterByName(this.row.RegisterValue);
                Register h = regSvc.GetRegisterByName(this.retH.RegisterValue);
                Register m = regSvc.GetRegisterByName(this.retM.RegisterValue);
                Register l = regSvc.GetRegisterByName(this.retL.RegisterValue);

                return new NyasmCommand("TableGet2R",
                    new NyasmExpressionCollection()
                        .Add(CodegenHelper.AsExpression(RenderFormat.TABLE_PREFIX + tableName),
                            CodegenHelper.AsExpression(table.Col),
                            CodegenHelper.AsExpression(table.Row))
                        .Add(ConvertToArgs(this.col, provider))
                        .Add(ConvertToArgs(this.row, provider))
                        .Add(ConvertToArgs(this.retH, provider))
                        .Add(ConvertToArgs(this.retM, provider))
                        .Add(ConvertToArgs(this.retL, provider))
                    );
            }
        }

        /// <summary>
        /// Turns one operand into argument entries. A REGISTER gives its page and name; anything
        /// else is handled as an 8-bit pair, giving the page and name of the registers named with
        /// the suffixes h and l.
        /// </summary>
        static IEnumerable<INyasmExpression> ConvertToArgs(NY9TOperand op, IServiceProvider provider)
        {
            IOptionService optionSvc = provider.GetService<IOptionService>();
            IRegisterService regSvc = provider.GetService<IRegisterService>();
            if (op.NY9TType == NY9TSymbolType.REGISTER)
            {
                Register reg = regSvc.GetRegisterByName(op.RegisterValue);
                return new NyasmExpressionCollection()
                    .Add(CodegenHelper.AsPageExpression(reg.Page))
                    .Add(CodegenHelper.AsExpression(op.RegisterValue))
                    .Expressions;
            }
            else
            {
                Register h = regSvc.GetRegisterByName(op.RegisterValue + "h");
                Register l = regSvc.GetRegisterByName(op.RegisterValue + "l");
                return new NyasmExpressionCollection()
                    .Add(CodegenHelper.AsPageExpression(h.Page))
                    .Add(CodegenHelper.AsExpression(op.RegisterValue + "h"))
                    .Add(CodegenHelper.AsPageExpression(l.Page))
                    .Add(CodegenHelper.AsExpression(op.RegisterValue + "l"))
                    .Expressions;
            }
        }

        /// <summary>
        /// Same forbidden path types as the single-part lookup, built anew on each read.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get { return new[] { PathType.JUDGE, PathType.COUNTER, PathType.TIMER, PathType.CALIBRATE, PathType.EEPROM }; }
        }
    }
}
