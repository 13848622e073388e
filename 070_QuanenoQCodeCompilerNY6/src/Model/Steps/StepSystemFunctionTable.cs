/*
 * Table-read step that fetches an entry of a named table by row and column into a return register.
 * collectInformation resolves the three operands, validate checks the table, the operand kinds and
 * the constant bounds, calcRefCount marks the table as used, and codegen builds one firmware
 * command. Row and column must both be constants (NUMBER) or both registers (EIGHT or SIXTEEN),
 * and codegen picks M_QCI_RdTabByDat or M_QCI_RdTabByVar to match. ReturnType picks which of three
 * result slots the return register fills.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    using NyasmExpr = System.Collections.Generic.IEnumerable<INyasmExpression>;
    internal class StepSystemFunctionTable : StepSystemFunction
    {
        StepSystemFunctionTableReturnType retType;

        string tableName;

        Operand row;
        Operand col;

        Operand ret;

        public StepSystemFunctionTable() { }
        public StepSystemFunctionTableReturnType ReturnType
        {
            get { return retType; }
            set { retType = value; }
        }

        public string TableName
        {
            get { return tableName; }
            set { tableName = value; }
        }

        public Operand Row
        {
            get { return row; }
            set { row = value; }
        }

        public Operand Col
        {
            get { return col; }
            set { col = value; }
        }

        public Operand Return
        {
            get { return ret; }
            set { ret = value; }
        }

        /// <summary>
        /// Operands are resolved here so their Type and values are ready for validate and codegen.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
            IOperandService oprandService = provider.GetService<IOperandService>();
            oprandService.FindOperand(row);
            oprandService.FindOperand(col);
            oprandService.FindOperand(ret);
        }


        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IOperandService operandService = provider.GetService<IOperandService>();
            ITableService tableService = provider.GetService<ITableService>();

            if (!tableService.IsTableExists(tableName))
            {
                ec.Add(Location, QCodeErrorId.NY6_VALIDATE_TABLE_NOT_EXISTS, tableName);
            }

            // Each non-null operand is checked by the operand service before its kind is tested
            // below.
            if (row != null) operandService.ValidateOperand(row);
            if (col != null) operandService.ValidateOperand(col);
            if (ret != null) operandService.ValidateOperand(ret);

            // validate operand
            if (row.Type != SymbolType.NUMBER && row.Type != SymbolType.EIGHT && row.Type != SymbolType.SIXTEEN)
            {
                ec.Add(row.Location, QCodeErrorId.NY6_VALIDATE_TABLE_OPERAND_TYPE_WRONG);
            }

            if (col.Type != SymbolType.NUMBER && col.Type != SymbolType.EIGHT && col.Type != SymbolType.SIXTEEN)
            {
                ec.Add(col.Location, QCodeErrorId.NY6_VALIDATE_TABLE_OPERAND_TYPE_WRONG);
            }

            // Constants and registers may not be mixed; e.g. a constant row with a register column
            // is rejected, and the error spans from the column's location to the row's.
            var colRow = new[] { col, row };
            if (colRow.Any(o => o.Type == SymbolType.NUMBER))
            {
                if (colRow.Any(o => o.Type == SymbolType.EIGHT || o.Type == SymbolType.SIXTEEN))
                {
                    ec.Add(TextLocationUtil.Merge(colRow.First().Location, colRow.Last().Location), QCodeErrorId.NY6_VALIDATE_TABLE_INPUT_TYPE_WRONG);
                }
            }

            // A return operand, when present, must be an 8- or 16-bit register.
            if (ret != null && ret.Type != SymbolType.EIGHT && ret.Type != SymbolType.SIXTEEN)
            {
                ec.Add(ret.Location, QCodeErrorId.NY6_VALIDATE_TABLE_OPERAND_TYPE_WRONG);
            }

            // Bounds are checked only for constant indices and only when the table exists; e.g. a
            // table with 4 rows rejects row 4 and reports 3 as the highest index.
            if (tableService.IsTableExists(tableName))
            {
                var table = tableService.Get(tableName);

                if (row.Type == SymbolType.NUMBER)
                {
                    if (row.NumberValue >= table.Row)
                    {
                        ec.Add(row.Location, QCodeErrorId.COMPILER_VALIDATE_OPERAND_INDEX_AREA, "row", (table.Row - 1).ToString());
                    }
                }

                if (col.Type == SymbolType.NUMBER)
                {
                    if (col.NumberValue >= table.Col)
                    {
                        ec.Add(col.Location, QCodeErrorId.COMPILER_VALIDATE_OPERAND_INDEX_AREA, "colume", (table.Col - 1).ToString());
                    }
                }
            }
        }
        /// <summary>
        /// The table's reference count rises only when it exists, so an unknown name is left to the
        /// validate error.
        /// </summary>
        public override void calcRefCount(IServiceProvider provider)
        {
            base.calcRefCount(provider);
            ITableService tableService = provider.GetService<ITableService>();
            if (tableService.IsTableExists(tableName))
            {
                tableService.Get(tableName).AddRefCount();
            }
        }

        /// <summary>
        /// Operand order is a width flag, the table label, the column operand(s), the row
        /// operand(s), then three page/register slots for the result.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            IRegisterService registers = provider.GetService<IRegisterService>();
            ITableService tableService = provider.GetService<ITableService>();
            var table = tableService.Get(tableName);

            var mode = string.Empty;
            List<INyasmExpression> exprs = new List<INyasmExpression>();

            Operand[] rc = new[] { row, col };

            // Turns a register operand into its page and name; a 16-bit operand looks up the
            // register with 'l' appended to its name and adds 6 to its page, and any other kind
            // throws.
            var t = new Func<Operand, IEnumerable<INyasmExpression>>(o =>
            {
                if (o.Type == SymbolType.EIGHT)
                {
                    var reg = registers.GetRegisterByName(o.RegisterValue);
                    return new INyasmExpression[] { reg.Page.AsExpression(), o.RegisterValue.AsExpression() };
                }
                else if (o.Type == SymbolType.SIXTEEN)
                {
                    var reg = registers.GetRegisterByName(o.RegisterValue + 'l');
                    return new INyasmExpression[] { (reg.Page + 6).AsExpression(), o.RegisterValue.AsExpression() };
                }
                throw new Exception("should not came here");
            });

            // The flag is 0 only when row and column are both 8-bit registers; constants or any
            // 16-bit register give 1.
            exprs.Add(rc.All(o => o.Type == SymbolType.EIGHT) ? 0.AsExpression() : 1.AsExpression());
            exprs.Add((RenderFormat.TABLE_PREFIX + tableName).AsExpression());

            // Column comes before row in both modes, and constants go in as plain numbers.
            if (rc.All(o => o.Type == SymbolType.NUMBER))
            {
                mode = "M_QCI_RdTabByDat";
                exprs.Add(col.NumberValue.AsExpression());
                exprs.Add(row.NumberValue.AsExpression());
            }
            else if (rc.All(o => o.Type == SymbolType.EIGHT || o.Type == SymbolType.SIXTEEN))
            {
                // Each register operand adds two expressions, page then name, so this mode carries
                // four index expressions.
                mode = "M_QCI_RdTabByVar";
                exprs.AddRange(t(col));
                exprs.AddRange(t(row));
            }

            // Three result slots, each a page and a register; an unused slot holds 12 and
            // FirmwareApi.RamNoUsed. For an 8-bit return, LOW, MEDIUM and HIGH put the register in
            // the first, second or third slot.
            List<INyasmExpression> r = new List<INyasmExpression>();
            if (ret.Type == SymbolType.EIGHT)
            {
                var reg = registers.GetRegisterByName(ret.RegisterValue);
                switch (retType)
                {
                    case StepSystemFunctionTableReturnType.LOW:
                        r.Add(reg.Page.AsExpression());
                        r.Add(ret.RegisterValue.AsExpression());
                        r.Add(12.AsExpression());
                        r.Add(FirmwareApi.RamNoUsed);
                        r.Add(12.AsExpression());
                        r.Add(FirmwareApi.RamNoUsed);
                        break;
                    case StepSystemFunctionTableReturnType.MEDIUM:
                        r.Add(12.AsExpression());
                        r.Add(FirmwareApi.RamNoUsed);
                        r.Add(reg.Page.AsExpression());
                        r.Add(ret.RegisterValue.AsExpression());
                        r.Add(12.AsExpression());
                        r.Add(FirmwareApi.RamNoUsed);
                        break;
                    case StepSystemFunctionTableReturnType.HIGH:
                        r.Add(12.AsExpression());
                        r.Add(FirmwareApi.RamNoUsed);
                        r.Add(12.AsExpression());
                        r.Add(FirmwareApi.RamNoUsed);
                        r.Add(reg.Page.AsExpression());
                        r.Add(ret.RegisterValue.AsExpression());
                        break;
                }
            }
            else if (ret.Type == SymbolType.SIXTEEN)
            {
                // A 16-bit return is split into the registers named with 'l' and 'h' appended.
                var regl = registers.GetRegisterByName(ret.RegisterValue + 'l');
                var regh = registers.GetRegisterByName(ret.RegisterValue + 'h');

                switch (retType)
                {
                    // LOW puts the low register in the first slot and the high register in the
                    // second, leaving the third unused.
                    case StepSystemFunctionTableReturnType.LOW:
                        r.Add(regl.Page.AsExpression());
                        r.Add((ret.RegisterValue + 'l').AsExpression());
                        r.Add(regh.Page.AsExpression());
                        r.Add((ret.RegisterValue + 'h').AsExpression());
                        r.Add(12.AsExpression());
                        r.Add(FirmwareApi.RamNoUsed);
                        break;
                    // HIGH leaves the first two slots unused and puts the low register, with its
                    // page plus 6, in the third.
                    case StepSystemFunctionTableReturnType.HIGH:
                        r.Add(12.AsExpression());
                        r.Add(FirmwareApi.RamNoUsed);
                        r.Add(12.AsExpression());
                        r.Add(FirmwareApi.RamNoUsed);
                        r.Add((regl.Page + 6).AsExpression());
                        r.Add((ret.RegisterValue + 'l').AsExpression());
                        break;
                }
            }
            exprs.AddRange(r);


            return new NyasmCommand(mode, exprs);
        }

        /// <summary>
        /// Path types in which this step is not allowed; MAIN is among them.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths => new[]
        {
            PathType.INIT, PathType.TM, PathType.IS1, PathType.IS2, PathType.SI, PathType.CO, PathType.PD, PathType.MAIN
        };
    }
}
