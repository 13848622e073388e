/*
 * Step that reads one entry of a named table, addressed by row and column, into result registers.
 * collectInformation resolves every supplied operand. validate stops at once if the table is
 * unknown, then checks operand types, the combined width of the result registers, and constant
 * indexes against the table's row and column counts. calcRefCount marks the table as used. codegen
 * emits M_QCI_RdTabByDat for two constant indexes or M_QCI_RdTabByVar otherwise, followed by
 * arguments for the table label, the indexes and the result registers built by the two private
 * converters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.CodeGen;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    class StepSystemFunctionTableAll : StepSystemFunction
    {
        public string TableName
        {
            get
            {
                return tableName;
            }
            set
            {
                tableName = value;
            }
        }
        public Operand Row
        {
            get
            {
                return row;
            }
            set
            {
                row = value;
            }
        }
        public Operand Col
        {
            get
            {
                return col;
            }
            set
            {
                col = value;
            }
        }

        /// <summary>
        /// ReturnL, ReturnM and ReturnH name the result registers; validation expects either all
        /// three or only ReturnL and ReturnH.
        /// </summary>
        public Operand ReturnL
        {
            get
            {
                return retL;
            }
            set
            {
                retL = value;
            }
        }
        public Operand ReturnM
        {
            get
            {
                return retM;
            }
            set
            {
                retM = value;
            }
        }
        public Operand ReturnH
        {
            get
            {
                return retH;
            }
            set
            {
                retH = value;
            }
        }

        /// <summary>
        /// Each supplied operand is resolved through the operand service; null operands are
        /// skipped.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
            var opService = provider.GetService<IOperandService>();
            if (row != null) opService.findOperand(row);
            if (col != null) opService.findOperand(col);
            if (retL != null) opService.findOperand(retL);
            if (retM != null) opService.findOperand(retM);
            if (retH != null) opService.findOperand(retH);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var opService = provider.GetService<IOperandService>();
            var ts = provider.GetService<ITableService>();
            // A missing table ends validation at once, so no operand is checked against a table
            // that cannot be found.
            if (!ts.Contains(tableName))
            {
                ec.Add(Location, QCodeErrorId.TABLE_NOT_FOUND, tableName);
                return;
            }

            // Test parameter validation
            if (row != null) opService.validateOperand(ec, row);
            if (col != null) opService.validateOperand(ec, col);
            if (retL != null) opService.validateOperand(ec, retL);
            if (retM != null) opService.validateOperand(ec, retM);
            if (retH != null) opService.validateOperand(ec, retH);

            // Test variable type of blank
            if (row.Type != SymbolType.NUMBER && row.Type != SymbolType.INT_REGISTER && row.Type != SymbolType.BYTE_REGISTERS) 
                ec.Add(Location, QCodeErrorId.INCORRECT_VARIABLE_TYPE);
            // Row and column may each be a constant, an int register or a byte-register pair. The
            // next check also requires that a constant row comes with a constant column.
            if (col.Type != SymbolType.NUMBER && col.Type != SymbolType.INT_REGISTER && col.Type != SymbolType.BYTE_REGISTERS)
                ec.Add(Location, QCodeErrorId.INCORRECT_VARIABLE_TYPE);

            // Test the number of bits supplied
            if (row.Type == SymbolType.NUMBER && row.Type != col.Type) ec.Add(row.Location, QCodeErrorId.ROW_COL_MUSTBE_EQUAL_IN_I2C_RW);

            // When all three result registers are supplied, each must be an int register.
            if (retL != null && retM != null && retH != null)
            {
                if (retL.Type != SymbolType.INT_REGISTER) ec.Add(retL.Location, QCodeErrorId.INCORRECT_VARIABLE_TYPE);
                if (retM.Type != SymbolType.INT_REGISTER) ec.Add(retM.Location, QCodeErrorId.INCORRECT_VARIABLE_TYPE);
                if (retH.Type != SymbolType.INT_REGISTER) ec.Add(retH.Location, QCodeErrorId.INCORRECT_VARIABLE_TYPE);
            }
            else
            {
                // In the two-register form, retL and retH may each be an int register or a
                // byte-register pair.
                if (retL.Type != SymbolType.INT_REGISTER && retL.Type != SymbolType.BYTE_REGISTERS)
                    ec.Add(retL.Location, QCodeErrorId.INCORRECT_VARIABLE_TYPE);
                if (retH.Type != SymbolType.INT_REGISTER && retH.Type != SymbolType.BYTE_REGISTERS)
                    ec.Add(retH.Location, QCodeErrorId.INCORRECT_VARIABLE_TYPE);
                // Two byte-register pairs are accepted as they are; any other mix must add up to
                // 12 bits, so widths 4 and 8 pass while 8 and 8 fail.
                if (new[] { retL, retH }.All(o => o.Type == SymbolType.BYTE_REGISTERS))
                {
                    // pass
                }
                else
                {
                    // length check
                    int len = new[] { retL, retH }.Sum(o => o.BitWidth);
                    if (len != 12) ec.Add(TextLocationUtil.Merge(retH.Location, retL.Location), QCodeErrorId.INCORRECT_VARIABLE_TYPE);
                }
            }

            // Test Column index out of bounds
            if (ts.Contains(tableName))
            {
                var tbl = ts.GetTable(tableName);
                if (row.Type == SymbolType.NUMBER)
                {
                    // Constant indexes are zero-based: for a table with 4 rows, a row of 4 or more
                    // is rejected and the message cites 3 as the last valid index.
                    if (row.NumberValue >= tbl.Row)
                    {
                        ec.Add(Location, QCodeErrorId.X_INDEX_OUT_OF_BOUNDS, "row", (tbl.Row - 1).ToString());
                    }
                }
                if (col.Type == SymbolType.NUMBER)
                {
                    if (col.NumberValue >= tbl.Col)
                    {
                        ec.Add(Location, QCodeErrorId.X_INDEX_OUT_OF_BOUNDS, "colume", (tbl.Col - 1).ToString());
                    }
                }
            }
        }

        public override void calcRefCount(IServiceProvider provider)
        {
            base.calcRefCount(provider);
            var tsvr = provider.GetService<ITableService>();
            // The table's reference count rises only if the table exists; an unknown name is
            // reported by validate instead.
            var tbl = tsvr.GetTable(tableName);
            if (tbl != null)
            {
                tbl.AddRefCount();
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // Generate code
            var rs = provider.GetService<IRegisterService>();
            var opt = provider.GetService<IOptionService>();
            var table = provider.GetService<ITableService>().GetTable(tableName);
            //M_QCI_RdTabByVar ResL, ResL_Page, ResL, ResH, ResH_Page, ResH,IdxCol, IdxCol_Page, IdxCol, IdxRow, IdxRow_Page, IdxRow
            //M_QCI_RdTabByDat ResL, ResL_Page, ResL, ResH, ResH_Page, ResH, Col, Row
            string cmd = string.Empty;
            var args = new List<INyasmExpression>();
            // The first argument flags byte-register results: 1 if any supplied result is a
            // byte-register pair, else 0.
            args.Add(new[] { retL, retM, retH }.Any(o => o != null && o.Type == SymbolType.BYTE_REGISTERS) ? CodegenHelper.AsExpression(1) : CodegenHelper.AsExpression(0));
            args.Add(CodegenHelper.AsExpression(RenderFormat.TABLE_PREFIX + TableName));
            // Two constant indexes are passed as plain values, column first and then row.
            // Otherwise each index becomes three arguments, again column before row.
            if (row.Type == SymbolType.NUMBER && col.Type == SymbolType.NUMBER)
            {
                // index operand converts to args.
                args.Add(CodegenHelper.AsExpression(col.NumberValue));
                args.Add(CodegenHelper.AsExpression(row.NumberValue));
                cmd = "M_QCI_RdTabByDat";
            }
            else
            {
                // index operand converts to args.
                args.AddRange(convertIndexOperandToArg(col, rs));
                args.AddRange(convertIndexOperandToArg(row, rs));
                cmd = "M_QCI_RdTabByVar";
            }
            // result operand converts to args.
            if (retL != null)
            {
                // Results are appended in L, M, H order. An int register adds its page and name; a
                // byte-register pair adds page and name for its low byte, then its high byte.
                args.AddRange(convertResultOperandToArg(retL, rs));
            }
            if (retM != null)
            {
                args.AddRange(convertResultOperandToArg(retM, rs));
            }
            if (retH != null)
            {
                args.AddRange(convertResultOperandToArg(retH, rs));
            }
            // With retL and retH both byte-register pairs, eight result arguments are built.
            // Dropping the last two removes retH's high-byte page and name, leaving retL low, retL
            // high and retH low.
            if (retM == null && retL.Type == SymbolType.BYTE_REGISTERS && retH.Type == SymbolType.BYTE_REGISTERS)
            {
                // Remove two of args if 12 bit registers supplied.
                args.RemoveAt(args.Count - 1);
                args.RemoveAt(args.Count - 1);
            }
            return new NyasmCommand(cmd, args.ToArray());
        }

        /// <summary>
        /// Maps a result operand to page and name pairs looked up through the register service. A
        /// byte-register pair uses its name with an l or h suffix; any other type throws
        /// ArgumentException.
        /// </summary>
        private IEnumerable<INyasmExpression> convertResultOperandToArg(Operand op, IRegisterService resolver)
        {
            switch (op.Type)
            {
                case SymbolType.INT_REGISTER:
                    var r = resolver.GetRegisterByName(op.RegisterValue);
                    return new INyasmExpression[] { CodegenHelper.AsExpression(r.Page), CodegenHelper.AsExpression(op.RegisterValue) };
                case SymbolType.BYTE_REGISTERS:
                    var r1 = resolver.GetRegisterByName(op.RegisterValue + "l");
                    var r2 = resolver.GetRegisterByName(op.RegisterValue + "h");
                    return new INyasmExpression[] { CodegenHelper.AsExpression(r1.Page), CodegenHelper.AsExpression(op.RegisterValue + "l"), CodegenHelper.AsExpression(r2.Page), CodegenHelper.AsExpression(op.RegisterValue + "h") };
                default:
                    throw new ArgumentException("not supported result operand type");
            }
        }

        /// <summary>
        /// Maps an index register to a width flag, page and name: 0 plus the register itself for an
        /// int register, or 1 plus the low-byte register for a pair. For example, a pair named r
        /// gives 1, the page of rl, and rl; other types throw ArgumentException.
        /// </summary>
        private IEnumerable<INyasmExpression> convertIndexOperandToArg(Operand op, IRegisterService resolver)
        {
            switch (op.Type)
            {
                case SymbolType.INT_REGISTER:
                    var r = resolver.GetRegisterByName(op.RegisterValue);
                    return new INyasmExpression[] { CodegenHelper.AsExpression(0), CodegenHelper.AsExpression(r.Page), CodegenHelper.AsExpression(op.RegisterValue) };
                case SymbolType.BYTE_REGISTERS:
                    var r1 = resolver.GetRegisterByName(op.RegisterValue + "l");
                    return new INyasmExpression[] { CodegenHelper.AsExpression(1), CodegenHelper.AsExpression(r1.Page), CodegenHelper.AsExpression(op.RegisterValue + "l") };
                default:
                    throw new ArgumentException("not supported operand type");
            }
        }

        /// <summary>
        /// Same six path types as the play base; a new array is built on each call.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[] 
                {
                    PathType.RESET,
                    PathType.ON_HOST_PLUGGED,
                    PathType.ON_SD_PLUGGED,
                    PathType.TIMER,
                    PathType.WAKEUP,
                    PathType.SLEEP,
                };
            }
        }

        #region Private
        
        /// <summary>
        /// Backing fields for the properties above; each stays null until assigned, which is why
        /// collectInformation and validate test them before use.
        /// </summary>
        private string tableName;
        private Operand row;
        private Operand col;
        private Operand retL;
        private Operand retM;
        private Operand retH;

        #endregion
    }
}
