/*
 * Table lookup step that reads one entry of a named table at a row and column and stores it in a
 * RAM operand. collectInformation resolves the three operands and marks the program as using
 * tables. validate checks that the table exists, that row and column are both numbers or both RAM,
 * that numeric coordinates fall inside the table and that the return is RAM; calcRefCount credits
 * the table. codegen picks M_QCI_RdTabByDat for numeric coordinates or M_QCI_RdTabByVar for RAM
 * coordinates, then appends four result slots that place the return register according to
 * ReturnType.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepSystemFunctionTable : StepSystemFunction, INY4plusStep
    {
        /// <summary>
        /// Chooses which result slot receives the value; codegen maps each value to its slot
        /// layout.
        /// </summary>
        private StepSystemFunctionTableReturnType retType;
        private String tableName;
        private Operand row;
        private Operand col;
        private Operand ret;
        public StepSystemFunctionTable()
            : base()
        {

        }

        public bool SupportsNY4plus
        {
            get { return true; }
        }

        public StepSystemFunctionTableReturnType ReturnType
        {
            get { return retType; }
            set { retType = value; }
        }

        public String TableName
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

        public override void collectInformation(IServiceProvider provider)
        {
            IOperandService operandService = provider.GetService<IOperandService>();

            operandService.FindOperand(row);
            operandService.FindOperand(col);
            operandService.FindOperand(ret);

            // Records that tables are in use before validate runs, whatever its outcome.
            ServiceProviderExtension.GetService<IProgramConfigService>(provider).Set(ConfigId.TABLE);
        }

        public override void validate(IServiceProvider provider)
        {
            IErrorCollect errCol = provider.GetService<IErrorCollect>();
            IOperandService operandService = provider.GetService<IOperandService>();
            ITableService tableService = provider.GetService<ITableService>();


            // Check table existence.
            if (!tableService.IsTableExists(tableName))
            {
                errCol.Add(Location, QCodeErrorId.FunctionTableNameNotFound, tableName);
            }

            // Check operand assignment.
            if (row != null)
            {
                // Each operand that is present is first checked by the operand service, before the
                // type checks below.
                operandService.ValidateOperand(provider, row);
            }
            if (col != null)
            {
                operandService.ValidateOperand(provider, col);
            }
            if (ret != null)
            {
                operandService.ValidateOperand(provider, ret);
            }

            // Check Operand is valid in this NY version
            if (row.Type != SymbolType.NUMBER
                && row.Type != SymbolType.FIXED_RAM
                && row.Type != SymbolType.WORD_RAM)
            {
                // A coordinate must be a literal number, fixed RAM or word RAM; each bad one is
                // reported at its own location.
                errCol.Add(row.Location, QCodeErrorId.InvalidOperandType);
            }
            if (col.Type != SymbolType.NUMBER
                && col.Type != SymbolType.FIXED_RAM
                && col.Type != SymbolType.WORD_RAM)
            {
                errCol.Add(col.Location, QCodeErrorId.InvalidOperandType);
            }

            // Check Coordinate type match
            Operand[] cordinateSet = new[] { col, row };

            // Mixing is rejected: one number with one RAM coordinate fails, while two numbers or
            // two RAM operands of any width pass. The array holds col then row, so the error span
            // runs from the column operand to the row operand.
            if (cordinateSet.Any(o => o.Type == SymbolType.NUMBER))
            {
                if (cordinateSet.Any(o => o.Type == SymbolType.FIXED_RAM || o.Type == SymbolType.WORD_RAM))
                {
                    errCol.Add(
                        TextLocationUtil.Merge(
                            cordinateSet.First().Location,
                            cordinateSet.Last().Location),
                        QCodeErrorId.FunctionTableCordinateNotMatch);
                }
            }

            // The return must be fixed or word RAM; a number or other type is reported at the
            // return operand.
            if (ret != null && ret.Type != SymbolType.FIXED_RAM && ret.Type != SymbolType.WORD_RAM)
            {
                errCol.Add(ret.Location, QCodeErrorId.InvalidOperandType);
            }


            // Check Cordinate range
            if (tableService.IsTableExists(tableName))
            {
                QCodeTable table = tableService.Get(tableName);

                // Indexes are zero-based: with a 4-row table, row 4 fails and the message gives 3
                // as the maximum. The column check works the same way.
                if (row.Type == SymbolType.NUMBER && row.NumberValue >= table.Row)
                {
                    errCol.Add(row.Location, QCodeErrorId.OperandNumberOverLimit, "row", (table.Row - 1).ToString());
                }

                if (col.Type == SymbolType.NUMBER && col.NumberValue >= table.Col)
                {
                    errCol.Add(col.Location, QCodeErrorId.OperandNumberOverLimit, "colume", (table.Col - 1).ToString());
                }
            }


            // A word RAM return cannot use the MEDIUM slot, and codegen's word RAM switch has no
            // MEDIUM case either.
            if (ret.Type == SymbolType.WORD_RAM && this.ReturnType == StepSystemFunctionTableReturnType.MEDIUM)
            {
                errCol.Add(ret.Location, QCodeErrorId.WordRamSetMediumBit);
            }
        }

        public override void calcRefCount(System.IServiceProvider provider)
        {
            base.calcRefCount(provider);

            ITableService tableSvr = provider.GetService<ITableService>();
            if (tableSvr.IsTableExists(tableName))
            {
                // Only an existing table is credited, so a missing name reported by validate does
                // not cause an error here.
                tableSvr.Get(tableName).AddRefCount();
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            IRegisterService regSvr = provider.GetService<IRegisterService>();
            ITableService tableSvr = provider.GetService<ITableService>();

            QCodeTable table = tableSvr.Get(tableName);

            string macro = string.Empty;
            List<INyasmExpression> parameters = new List<INyasmExpression>();

            // Row-first array used only for the All checks below; each branch sets its own
            // argument order.
            Operand[] crd = new[] { row, col };

            // Turns a RAM coordinate into a width and register pair. Fixed RAM gives Var4Bit and
            // its register; word RAM gives Var8Bit and its low byte register, named with an "l"
            // suffix.
            Func<Operand, IEnumerable<INyasmExpression>> FnGetPositionParameter
                = (o) =>
                    {
                        if (o.Type == SymbolType.FIXED_RAM)
                        {
                            return new[] { FirmwareApi.Var4Bit, CodegenHelper.AsExpression(o.RegisterValue) };
                        }
                        if (o.Type == SymbolType.WORD_RAM)
                        {
                            INyasmExpression paramRamName = CodegenHelper.AsExpression(o.RegisterValue + "l");
                            return new[] { FirmwareApi.Var8Bit, paramRamName };
                        }
                        throw new Exception("should not came here");
                    };

            // The first argument is 0 only when both coordinates are fixed RAM. Number pairs, word
            // RAM pairs and mixed fixed/word pairs give 1.
            parameters.Add(crd.All(o => o.Type == SymbolType.FIXED_RAM) ? (INyasmExpression)CodegenHelper.AsExpression(0) : CodegenHelper.AsExpression(1));
            parameters.Add(CodegenHelper.AsExpression(RenderFormat.TABLE_PREFIX + tableName));

            // Both branches pass the column before the row, the reverse of the crd array.
            if (crd.All(o => o.Type == SymbolType.NUMBER))
            {
                macro = "M_QCI_RdTabByDat";

                parameters.Add(CodegenHelper.AsExpression(col.NumberValue));
                parameters.Add(CodegenHelper.AsExpression(row.NumberValue));
            }
            else if (crd.All(o => o.Type == SymbolType.FIXED_RAM || o.Type == SymbolType.WORD_RAM))
            {
                macro = "M_QCI_RdTabByVar";

                parameters.AddRange(FnGetPositionParameter.Invoke(col));
                parameters.AddRange(FnGetPositionParameter.Invoke(row));
            }

            // Result arguments use four slots: first register, second register, width and last
            // register. Slots that are not used get RamNoUsed.
            List<INyasmExpression> param = new List<INyasmExpression>();

            if (ret.Type == SymbolType.FIXED_RAM)
            {
                regSvr.GetRegisterByName(ret.RegisterValue);
                // For fixed RAM the register goes in slot one for LOW, slot two for MEDIUM and
                // slot four for HIGH, always with Var4Bit as the width.
                switch (this.retType)
                {
                    case StepSystemFunctionTableReturnType.LOW:
                        param.Add(CodegenHelper.AsExpression(ret.RegisterValue));
                        param.Add(FirmwareApi.RamNoUsed);
                        param.Add(FirmwareApi.Var4Bit);
                        param.Add(FirmwareApi.RamNoUsed);
                        break;
                    case StepSystemFunctionTableReturnType.MEDIUM:
                        param.Add(FirmwareApi.RamNoUsed);
                        param.Add(CodegenHelper.AsExpression(ret.RegisterValue));
                        param.Add(FirmwareApi.Var4Bit);
                        param.Add(FirmwareApi.RamNoUsed);
                        break;
                    case StepSystemFunctionTableReturnType.HIGH:
                        param.Add(FirmwareApi.RamNoUsed);
                        param.Add(FirmwareApi.RamNoUsed);
                        param.Add(FirmwareApi.Var4Bit);
                        param.Add(CodegenHelper.AsExpression(ret.RegisterValue));
                        break;
                }
            }
            else if (ret.Type == SymbolType.WORD_RAM)
            {
                regSvr.GetRegisterByName(ret.RegisterValue + "l");
                regSvr.GetRegisterByName(ret.RegisterValue + "h");
                // For word RAM, LOW fills slots one and two with the low and high byte registers.
                // HIGH puts the low byte register in slot four. MEDIUM adds nothing here, and
                // validate already reports that case.
                switch (this.retType)
                {
                    case StepSystemFunctionTableReturnType.LOW:
                        param.Add(CodegenHelper.AsExpression(ret.RegisterValue + "l"));
                        param.Add(CodegenHelper.AsExpression(ret.RegisterValue + "h"));
                        param.Add(FirmwareApi.Var8Bit);
                        param.Add(FirmwareApi.RamNoUsed);
                        break;
                    case StepSystemFunctionTableReturnType.HIGH:
                        param.Add(FirmwareApi.RamNoUsed);
                        param.Add(FirmwareApi.RamNoUsed);
                        param.Add(FirmwareApi.Var8Bit);
                        param.Add(CodegenHelper.AsExpression(ret.RegisterValue + "l"));
                        break;
                }
            }

            parameters.AddRange(param);

            return new NyasmCommand(macro, parameters);
        }

        /// <summary>
        /// Path types this step reports as forbidden: the global and return-global PO and PH
        /// variants, plus PTH_RETURN_GLOBAL.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new[] {
                PathType.PO_GLOBAL, PathType.PO_GLOBAL2, PathType.PO_RETURN_GLOBAL, PathType.PO_RETURN_GLOBAL2,
                PathType.PH_GLOBAL, PathType.PH_GLOBAL2, PathType.PH_RETURN_GLOBAL, PathType.PH_RETURN_GLOBAL2, PathType.PTH_RETURN_GLOBAL};
            }
        }
    }
}
