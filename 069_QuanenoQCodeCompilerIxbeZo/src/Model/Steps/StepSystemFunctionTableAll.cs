/*
 * Compiles a step that reads one entry of a named table, addressed by a row and a column, into up
 * to three return operands (low, middle, high). collectInformation registers the operands and
 * marks the program as using tables. validate checks that the table exists, that row and column
 * are constants or registers and not a mix of the two, that the returns are registers whose bit
 * widths total exactly 12, and that constant indices fall inside the table. calcRefCount counts
 * one use of the table. codegen picks a constant-index or a variable-index command and lays out
 * its arguments; it does no checks of its own and relies on the operand types that validate has
 * enforced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepSystemFunctionTableAll : StepSystemFunction, INY4plusStep
    {
        private string tableName;
        private Operand row;
        private Operand col;
        private Operand retL;
        private Operand retM;
        private Operand retH;

        public StepSystemFunctionTableAll()
        {
        }

        /// <summary>
        /// Always true, so this step is accepted wherever NY4plus support is required.
        /// </summary>
        public bool SupportsNY4plus
        {
            get { return true; }
        }

        public string TableName
        {
            get { return tableName; }
            set { tableName = value; }
        }

        public Operand Row
        {
            get { return row; }
            set
            {
                row = value;
            }
        }

        public Operand Col
        {
            get { return col; }
            set
            {
                col = value;
            }
        }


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
        #region ICodeGenStep 成员

        /// <summary>
        /// Each return operand is optional and is registered only when present; row and column are
        /// registered the same way.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
            IOperandService os = provider.GetService<IOperandService>();
            if (row != null)
            {
                os.FindOperand(row);
            }
            if (col != null)
            {
                os.FindOperand(col);
            }
            if (retL != null)
            {
                os.FindOperand(retL);
            }
            if (retM != null)
            {
                os.FindOperand(retM);
            }
            if (retH != null)
            {
                os.FindOperand(retH);
            }

            // Marks the table feature as used so the program configuration includes it, even when
            // validation later fails.
            provider.GetService<IProgramConfigService>().Set(ConfigId.TABLE);
        }
        #endregion



        public override void validate(IServiceProvider provider)
        {
            IErrorCollect ec = provider.GetService<IErrorCollect>();
            IOperandService os = provider.GetService<IOperandService>();
            ITableService ts = provider.GetService<ITableService>();
            // A missing table is reported here, but the operand checks below still run; the index
            // range checks later are skipped for a missing table.
            if (!ts.IsTableExists(tableName))
            {
                ec.Add(base.Location, QCodeErrorId.TABLE_IS_NOT_EXIST, tableName);
            }

            if (row != null)
            {
                os.ValidateOperand(provider, row);
            }
            if (col != null)
            {
                os.ValidateOperand(provider, col);
            }
            if (retL != null)
            {
                os.ValidateOperand(provider, retL);
            }
            if (retM != null)
            {
                os.ValidateOperand(provider, retM);
            }
            if (retH != null)
            {
                os.ValidateOperand(provider, retH);
            }

            // Row and column may each be a constant, a register group or a register-and-data
            // variable; any other kind gets INVALID_PARAMETER_TYPE at that operand.
            if (row.Type != SymbolType.Constant && row.Type != SymbolType.RegisterGroup && row.Type != SymbolType.RegisterAndData)
            {
                ec.Add(row.Location, QCodeErrorId.INVALID_PARAMETER_TYPE);
            }
            if (col.Type != SymbolType.Constant && col.Type != SymbolType.RegisterGroup && col.Type != SymbolType.RegisterAndData)
            {
                ec.Add(col.Location, QCodeErrorId.INVALID_PARAMETER_TYPE);
            }
            // Constant and register indices may not be mixed: a constant row with a register
            // column, or the reverse, gives one error spanning from the column's location to the
            // row's.
            var allSetOps = new Operand[] { col, row };
            if (allSetOps.Any(o => o.Type == SymbolType.Constant))
            {
                if (allSetOps.Any(o => o.Type == SymbolType.RegisterGroup || o.Type == SymbolType.RegisterAndData))
                {
                    ec.Add(TextLocationUtil.Merge(allSetOps.First().Location, allSetOps.Last().Location), QCodeErrorId.TABLE_ROW_COLUMN_CONSTANT_RULE);
                }
            }
            // Returns must be register groups or register-and-data variables; absent returns are
            // skipped.
            if (retL != null && (retL.Type != SymbolType.RegisterGroup && retL.Type != SymbolType.RegisterAndData))
            {
                ec.Add(retL.Location, QCodeErrorId.INVALID_PARAMETER_TYPE);
            }
            if (retM != null && (retM.Type != SymbolType.RegisterGroup && retM.Type != SymbolType.RegisterAndData))
            {
                ec.Add(retM.Location, QCodeErrorId.INVALID_PARAMETER_TYPE);
            }
            if (retH != null && (retH.Type != SymbolType.RegisterGroup && retH.Type != SymbolType.RegisterAndData))
            {
                ec.Add(retH.Location, QCodeErrorId.INVALID_PARAMETER_TYPE);
            }
            // Reverse orders the present returns high, middle, low, so First is the highest given
            // and Last the lowest, and the merged location spans between them.
            var allRets = new Operand[] { retL, retM, retH }.Where(o => o != null).Reverse();
            // Example: three returns of bit width 4 sum to 12 and pass; two of width 4 sum to 8
            // and are reported as too short.
            var totalLen = allRets.Sum(o => o.BitWidth);
            if (totalLen < 12)
            {
                // If no return operand is present the sequence is empty, its sum is 0, and the
                // error is reported at the step itself.
                ec.Add(allRets.Any() ? TextLocationUtil.Merge(allRets.First().Location, allRets.Last().Location) : base.Location, QCodeErrorId.TABLE_RET_LENGTH_TOO_SHORT, 10);
            } else if (totalLen > 12)
            {
                // An over-long result is reported whether or not a middle return is given.
                ec.Add(TextLocationUtil.Merge(allRets.First().Location, allRets.Last().Location), QCodeErrorId.TABLE_RET_LENGTH_TOO_LONG, 12);
            }


            if (ts.IsTableExists(tableName))
            {
                QCodeTable table = ts.Get(tableName);
                if (row.Type == SymbolType.Constant)
                {
                    // Indices are zero-based: for a table with 16 rows, a constant row of 16 or
                    // more is reported with 15 as the largest allowed value.
                    if (row.NumberValue >= table.Row)
                    {
                        ec.Add(row.Location, QCodeErrorId.IINPUT_OUT_OF_RANGE, "row", (table.Row - 1).ToString());
                    }
                }
                if (col.Type == SymbolType.Constant)
                {
                    if (col.NumberValue >= table.Col)
                    {
                        ec.Add(col.Location, QCodeErrorId.IINPUT_OUT_OF_RANGE, "colume", (table.Col - 1).ToString());
                    }
                }
            }

        }

        public override void calcRefCount(IServiceProvider provider)
        {
            // The base step's counting runs first; the table's count then rises by one per step
            // that reads it.
            base.calcRefCount(provider);
            ITableService ts = provider.GetService<ITableService>();
            if (ts.IsTableExists(tableName))
            {
                ts.Get(tableName).AddRefCount();
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            IRegisterService rm = provider.GetService<IRegisterService>();
            // Get is called without an existence check; validate has already reported a missing
            // table.
            QCodeTable table = provider.GetService<ITableService>().Get(tableName);
            string cmd = string.Empty;

            List<INyasmExpression> exps = new List<INyasmExpression>();
            var qq = new Operand[] { row, col };
            // Maps a register operand to a width marker followed by its register: a register group
            // gives the 4-bit marker and its register, a register-and-data variable gives the
            // 8-bit marker and its register name with "l" appended. Any other kind throws.
            Func<Operand, IEnumerable<INyasmExpression>> testK = o =>
            {
                if (o.Type == SymbolType.RegisterGroup)
                {
                    return new INyasmExpression[] { FirmwareApi.Var4Bit, CodegenHelper.AsExpression(o.RegisterValue) };
                } else if (o.Type == SymbolType.RegisterAndData)
                {
                    var op0 = CodegenHelper.AsExpression(o.RegisterValue + "l");
                    return new INyasmExpression[] { FirmwareApi.Var8Bit, op0 };
                } else
                {
                    throw new Exception("should not came here");
                }
            };
            // The first argument is 0 only when row and column are both register groups; constants
            // or any register-and-data index give 1.
            exps.Add(qq.All(o => o.Type == SymbolType.RegisterGroup) ? CodegenHelper.AsExpression(0) : CodegenHelper.AsExpression(1));
            exps.Add(CodegenHelper.AsExpression(RenderFormat.TABLE_PREFIX + tableName));



            // Example: row 2 and column 5, both constants, emit M_QCI_RdTabByDat with the flag 1,
            // the table label, then 5 and 2; column always comes before row.
            if (qq.All(o => o.Type == SymbolType.Constant))
            {
                cmd = "M_QCI_RdTabByDat";
                exps.Add(CodegenHelper.AsExpression(col.NumberValue));
                exps.Add(CodegenHelper.AsExpression(row.NumberValue));
            }
            else if (qq.All(o => (o.Type == SymbolType.RegisterGroup || o.Type == SymbolType.RegisterAndData)))
            {
                cmd = "M_QCI_RdTabByVar";
                exps.AddRange(testK(col));
                exps.AddRange(testK(row));
            }


            var rets = new Operand[] { retL, retM, retH }.Where(o => o != null);
            // With only register-group returns, the three registers are emitted low, middle, 4-bit
            // marker, high.
            if (rets.All(o => o.Type == SymbolType.RegisterGroup))
            {
                exps.Add(CodegenHelper.AsExpression(retL.RegisterValue));
                exps.Add(CodegenHelper.AsExpression(retM.RegisterValue));
                exps.Add(FirmwareApi.Var4Bit);
                exps.Add(CodegenHelper.AsExpression(retH.RegisterValue));
            } else
            {
                // Otherwise the low return, or the middle when no low is given, supplies both
                // halves through its register name with "l" and "h" appended, and the high return
                // follows with its own width marker.
                var lowHalf = CodegenHelper.AsExpression((retL ?? retM).RegisterValue + "l");
                var highHalf = CodegenHelper.AsExpression((retL ?? retM).RegisterValue + "h");
                exps.Add(lowHalf);
                exps.Add(highHalf);
                exps.AddRange(testK(retH));
            }

            return new NyasmCommand(cmd, exps);
        }

        /// <summary>
        /// Nine path types in which this step is not allowed.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[] { PathType.STEP_32k, PathType.STEP_1K, PathType.STEP_16K, PathType.STEP_2K, PathType.PERIODIC, PathType.STEP_2K_LCD, PathType.STEP_1K_LCD, PathType.STEP_16K_LCD, PathType.PERIODIC_LCD };
            }
        }
    }
}
