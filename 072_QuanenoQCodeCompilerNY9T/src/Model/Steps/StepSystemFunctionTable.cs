/*
 * Compiles a table lookup that reads one part (low, medium or high) of the entry at a given row
 * and column of a named table into a return operand. collectInformation passes the three operands
 * to the operand service. validate checks the table, the operand types and any constant index
 * against the table size. calcRefCount counts one use of the table. codegen picks one of three
 * command shapes by operand type: both indexes constant, any 8-bit register pair involved, or
 * plain registers. Every emitted command starts with the prefixed table name, the column count and
 * the row count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    class StepSystemFunctionTable : StepSystemFunction
    {
        /// <summary>
        /// Selects which part of the entry is read. It decides the command name and the name
        /// reported in interrupt errors.
        /// </summary>
        StepSystemFunctionTableReturnType retType;
        string tableName;
        /// <summary>
        /// Row index, column index and destination. validate accepts only NUMBER, REGISTER or
        /// REGISTER8 for each of them.
        /// </summary>
        NY9TOperand row, col, ret;

        public StepSystemFunctionTable()
            : base()
        {
        }

        public StepSystemFunctionTableReturnType ReturnType { get { return this.retType; } set { this.retType = value; } }
        public string TableName { get { return this.tableName; } set { this.tableName = value; } }
        public NY9TOperand Row { get { return this.row; } set { this.row = value; } }
        public NY9TOperand Col { get { return this.col; } set { this.col = value; } }
        public NY9TOperand Return { get { return this.ret; } set { this.ret = value; } }

        public override void collectInformation(IServiceProvider provider)
        {
            IOperandService opSvc = provider.GetService<IOperandService>();
            opSvc.findOperand(row);
            opSvc.findOperand(col);
            opSvc.findOperand(ret);
        }

        /// <summary>
        /// Problems are added to ec rather than thrown, so several can be reported for one step.
        /// Only a missing table ends the checks early.
        /// </summary>
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IOperandService opSvc = provider.GetService<IOperandService>();
            ITableService tableSvc = provider.GetService<ITableService>();

            // Table lookups are refused inside an interrupt. The error names the variant, TableL,
            // TableM or TableH, matching retType.
            if (InInterrupt)
            {
                switch (retType)
                {
                    case StepSystemFunctionTableReturnType.LOW:
                        ec.Add(Location, QCodeErrorId.FUNCTION_CANNOT_USE_IN_INTERRUPT, "TableL");
                        break;

                    case StepSystemFunctionTableReturnType.MEDIUM:
                        ec.Add(Location, QCodeErrorId.FUNCTION_CANNOT_USE_IN_INTERRUPT, "TableM");
                        break;

                    case StepSystemFunctionTableReturnType.HIGH:
                        ec.Add(Location, QCodeErrorId.FUNCTION_CANNOT_USE_IN_INTERRUPT, "TableH");
                        break;
                }
            }

            //Table not exist
            if (!tableSvc.Contains(tableName.ToLower()))
            {
                // The existence test uses the lower-cased name. When it fails, the operand, range
                // and type checks below are all skipped.
                ec.Add(Location, QCodeErrorId.TABLE_NOT_EXISTS, tableName);
                return;
            }

            opSvc.validateOperand(ec, row);
            opSvc.validateOperand(ec, col);
            opSvc.validateOperand(ec, ret);

            if (tableSvc.Contains(tableName))
            {
                NY9TQCodeTable table = tableSvc.GetTable(tableName);
                // A constant index must be below the table's size. The error quotes the largest
                // allowed index: a table with 4 rows given row 4 reports 3.
                if (row.NY9TType == NY9TSymbolType.NUMBER)
                {
                    if (row.NumberValue >= table.Row)
                    {
                        ec.Add(row.Location, QCodeErrorId.TABLE_OVER_RANGE, "row", (table.Row - 1).ToString());
                    }
                }
                if (col.NY9TType == NY9TSymbolType.NUMBER)
                {
                    if (col.NumberValue >= table.Col)
                    {
                        ec.Add(col.Location, QCodeErrorId.TABLE_OVER_RANGE, "colume", (table.Col - 1).ToString());
                    }
                }
            }

            // A constant index mixed with a register index is rejected. Two different register
            // kinds (REGISTER with REGISTER8) pass this check.
            if (row.NY9TType != col.NY9TType)
            {
                if (row.NY9TType == NY9TSymbolType.NUMBER || col.NY9TType == NY9TSymbolType.NUMBER)
                {
                    ec.Add(TextLocationUtil.Merge(col.Location, row.Location), QCodeErrorId.TABLE_TWO_MIX);
                }
            }

            // Row, col and ret must each be a number, a register or an 8-bit pair. The same error
            // id is used for ret.
            if (row.NY9TType != NY9TSymbolType.NUMBER && row.NY9TType != NY9TSymbolType.REGISTER && row.NY9TType != NY9TSymbolType.REGISTER8)
            {
                ec.Add(row.Location, QCodeErrorId.TABLE_INVALID_ROW_OR_COL);
            }
            if (col.NY9TType != NY9TSymbolType.NUMBER && col.NY9TType != NY9TSymbolType.REGISTER && col.NY9TType != NY9TSymbolType.REGISTER8)
            {
                ec.Add(col.Location, QCodeErrorId.TABLE_INVALID_ROW_OR_COL);
            }
            if (ret.NY9TType != NY9TSymbolType.NUMBER && ret.NY9TType != NY9TSymbolType.REGISTER && ret.NY9TType != NY9TSymbolType.REGISTER8)
            {
                ec.Add(ret.Location, QCodeErrorId.TABLE_INVALID_ROW_OR_COL);
            }
        }

        /// <summary>
        /// Counts one more use of the table, by its name as written, after the base count.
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
            // The table's Col and Row counts become the second and third arguments of every
            // command built below.
            NY9TQCodeTable table = provider.GetService<ITableService>().GetTable(tableName);

            //Constant Argument
            if (row.NY9TType == NY9TSymbolType.NUMBER && col.NY9TType == NY9TSymbolType.NUMBER)
            {
                // Constant indexes with an 8-bit pair as destination use TableGetLX or TableGetHX.
                // Any retType other than HIGH, MEDIUM included, gives the L form.
                if (ret.NY9TType == NY9TSymbolType.REGISTER8)
                {
                    string op = "TableGetLX";
                    if (retType == StepSystemFunctionTableReturnType.HIGH)
                    {
                        op = "TableGetHX";
                    }

                    // The destination halves are the registers named by ret plus the suffixes h
                    // and l. The emitted names use upper-case H and L.
                    Register h = regSvc.GetRegisterByName(ret.RegisterValue + "h");
                    Register l = regSvc.GetRegisterByName(ret.RegisterValue + "l");
                    // Column comes before row, and each index is given twice: first bits 4 to 7 of
                    // the value (or 1023 when those bits are zero), then the full value. Col 35
                    // (0x23) gives 2 and 35; col 5 gives 1023 and 5.
                    return new NyasmCommand(op,
                        CodegenHelper.AsExpression(RenderFormat.TABLE_PREFIX + TableName),
                        CodegenHelper.AsExpression(table.Col),
                        CodegenHelper.AsExpression(table.Row),
                        ((col.NumberValue >> 4) & 0xF) == 0 ? CodegenHelper.AsExpression(1023) : CodegenHelper.AsExpression((col.NumberValue >> 4) & 0xF),
                        CodegenHelper.AsExpression(col.NumberValue),
                        ((row.NumberValue >> 4) & 0xF) == 0 ? CodegenHelper.AsExpression(1023) : CodegenHelper.AsExpression((row.NumberValue >> 4) & 0xF),
                        CodegenHelper.AsExpression(row.NumberValue),
                        CodegenHelper.AsPageExpression(h.Page),
                        CodegenHelper.AsExpression(ret.RegisterValue + "H"),
                        CodegenHelper.AsPageExpression(l.Page),
                        CodegenHelper.AsExpression(ret.RegisterValue + "L"));
                }
                else
                {
                    // For other destinations the command name follows retType directly. Each index
                    // is passed once, column first.
                    string op = "";
                    switch (retType)
                    {
                        case StepSystemFunctionTableReturnType.LOW:
                            op = "TableGetL"; break;
                        case StepSystemFunctionTableReturnType.MEDIUM:
                            op = "TableGetM"; break;
                        case StepSystemFunctionTableReturnType.HIGH:
                            op = "TableGetH"; break;
                    }
                    Register reg = regSvc.GetRegisterByName(ret.RegisterValue);
                    return new NyasmCommand(op,
                        CodegenHelper.AsExpression(RenderFormat.TABLE_PREFIX + TableName),
                        CodegenHelper.AsExpression(table.Col),
                        CodegenHelper.AsExpression(table.Row),
                        CodegenHelper.AsExpression(col.NumberValue),
                        CodegenHelper.AsExpression(row.NumberValue),
                        CodegenHelper.AsPageExpression(reg.Page),
                        CodegenHelper.AsExpression(ret.RegisterValue));
                }
            }
            else if (row.NY9TType == NY9TSymbolType.REGISTER8 || col.NY9TType == NY9TSymbolType.REGISTER8 || ret.NY9TType == NY9TSymbolType.REGISTER8)
            {
                // Any 8-bit pair among row, col or ret selects the 2X form. Only HIGH changes the
                // name, so MEDIUM also yields TableGetL2X.
                string op = "TableGetL2X";
                if (retType == StepSystemFunctionTableReturnType.HIGH)
                {
                    op = "TableGetH2X";
                }

                // Index arguments are built column first, then row, four per index. A plain
                // register is padded with two 1023 values before its page and name. An 8-bit pair
                // gives the page and name of its h and l halves. A constant index adds nothing
                // here.
                List<INyasmExpression> args = new List<INyasmExpression>();
                foreach (var operand in new[] { col, row })
                {
                    if (operand.NY9TType == NY9TSymbolType.REGISTER)
                    {
                        Register reg = regSvc.GetRegisterByName(operand.RegisterValue);
                        args.Add(CodegenHelper.AsExpression(1023));
                        args.Add(CodegenHelper.AsExpression(1023));
                        args.Add(CodegenHelper.AsPageExpression(reg.Page));
                        args.Add(CodegenHelper.AsExpression(operand.RegisterValue));
                    }
                    else if (operand.NY9TType == NY9TSymbolType.REGISTER8)
                    {
                        Register h = regSvc.GetRegisterByName(operand.RegisterValue + "h");
                        Register l = regSvc.GetRegisterByName(operand.RegisterValue + "l");
                        args.Add(CodegenHelper.AsPageExpression(h.Page));
                        args.Add(CodegenHelper.AsExpression(operand.RegisterValue + "h"));
                        args.Add(CodegenHelper.AsPageExpression(h.Page));
                        args.Add(CodegenHelper.AsExpression(operand.RegisterValue + "l"));
                    }
                }

                // A single-register destination also fills four slots by adding two 1023 values.
                // For HIGH and LOW they go before its page and name; for MEDIUM they go after.
                // With 8 index arguments, LOW inserts twice at index 8, giving 1023, 1023, page,
                // name, while MEDIUM gives page, name, 1023, 1023.
                if (ret.NY9TType == NY9TSymbolType.REGISTER)
                {
                    Register reg = regSvc.GetRegisterByName(ret.RegisterValue);
                    args.Add(CodegenHelper.AsPageExpression(reg.Page));
                    args.Add(CodegenHelper.AsExpression(ret.RegisterValue));
                    if (retType == StepSystemFunctionTableReturnType.HIGH || retType == StepSystemFunctionTableReturnType.LOW)
                    {
                        args.Insert(args.Count - 2, CodegenHelper.AsExpression(1023));
                        args.Insert(args.Count - 2, CodegenHelper.AsExpression(1023));
                    }
                    else
                    {
                        args.Add(CodegenHelper.AsExpression(1023));
                        args.Add(CodegenHelper.AsExpression(1023));
                    }
                }
                else if (ret.NY9TType == NY9TSymbolType.REGISTER8)
                {
                    Register h = regSvc.GetRegisterByName(ret.RegisterValue + "h");
                    Register l = regSvc.GetRegisterByName(ret.RegisterValue + "l");
                    args.Add(CodegenHelper.AsPageExpression(h.Page));
                    args.Add(CodegenHelper.AsExpression(ret.RegisterValue + "h"));
                    args.Add(CodegenHelper.AsPageExpression(h.Page));
                    args.Add(CodegenHelper.AsExpression(ret.RegisterValue + "l"));
                }

                return new NyasmCommand(op,
                    new NyasmExpressionCollection()
                        .Add(CodegenHelper.AsExpression(RenderFormat.TABLE_PREFIX + TableName),
                            CodegenHelper.AsExpression(table.Col),
                            CodegenHelper.AsExpression(table.Row))
                        .Add(args)
                         );
            }
            else
            {
                // Reached when the indexes are not both constant and no 8-bit pair is used. Col,
                // row and ret are each looked up as a register and passed as page and name, in
                // that order.
                string op = "";
                switch (retType)
                {
                    case StepSystemFunctionTableReturnType.LOW:
                        op = "TableGetL2R"; break;
                    case StepSystemFunctionTableReturnType.MEDIUM:
                        op = "TableGetM2R"; break;
                    case StepSystemFunctionTableReturnType.HIGH:
                        op = "TableGetH2R"; break;
                }

                Register colReg = regSvc.GetRegisterByName(col.RegisterValue);
                Register rowReg = regSvc.GetRegisterByName(row.RegisterValue);
                Register retReg = regSvc.GetRegisterByName(ret.RegisterValue);

                return new NyasmCommand(op,
                CodegenHelper.AsExpression(RenderFormat.TABLE_PREFIX + tableName),
                CodegenHelper.AsExpression(table.Col),
                CodegenHelper.AsExpression(table.Row),
                CodegenHelper.AsPageExpression(colReg.Page),
                CodegenHelper.AsExpression(col.RegisterValue),
                CodegenHelper.AsPageExpression(rowReg.Page),
                CodegenHelper.AsExpression(row.RegisterValue),
                CodegenHelper.AsPageExpression(retReg.Page),
                CodegenHelper.AsExpression(ret.RegisterValue)
                );
            }
        }

        /// <summary>
        /// Reports JUDGE, COUNTER, TIMER, CALIBRATE and EEPROM as forbidden path types. A new array
        /// is returned on each read.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get { return new[] { PathType.JUDGE, PathType.COUNTER, PathType.TIMER, PathType.CALIBRATE, PathType.EEPROM }; }
        }
    }
}
