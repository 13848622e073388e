/*
 * Compiles a ReadRollingCode statement that takes up to five optional variable operands.
 * collectInformation sets ConfigId.ROLLING_CODE and registers each operand that is present.
 * validate limits each one to integer or short variables of at most 24 bits. codegen flattens the
 * operands into page/register expression pairs and adjusts the list length before emitting
 * M_QCI_ReadRollingCode. Null and integer operands give two entries, short variables give four,
 * and any other type gives none, so the list length is always even.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    internal class StepSystemFunctionReadRollingCode : StepSystemFunction
    {
        /// <summary>
        /// Backing fields for Op1 to Op5. Any of them may be null, and the methods below read the
        /// fields directly.
        /// </summary>
        private Operand op1;
        private Operand op2;
        private Operand op3;
        private Operand op4;
        private Operand op5;

        public StepSystemFunctionReadRollingCode()
            : base()
        { }
        
        public Operand Op1 
        {
            get
            {
                return op1;
            }
            set
            {
                op1 = value;
            }
        }

        public Operand Op2
        {
            get
            {
                return op2;
            }
            set
            {
                op2 = value;
            }
        }

        public Operand Op3
        {
            get
            {
                return op3;
            }
            set
            {
                op3 = value;
            }
        }

        public Operand Op4
        {
            get
            {
                return op4;
            }
            set
            {
                op4 = value;
            }
        }

        public Operand Op5
        {
            get
            {
                return op5;
            }
            set
            {
                op5 = value;
            }
        }


        public override void collectInformation(System.IServiceProvider provider)
        {
            var configSrv = provider.GetService<Services.IProgramConfigService>();
            var operandSrv = provider.GetService<Services.IOperandService>();
            // The rolling-code flag is set even when no operands are present.
            configSrv.Set(ConfigId.ROLLING_CODE);
            // Register these for Dependance-File.
            if (op1 != null)
                operandSrv.FindOperand(op1);
            if (op2 != null)
                operandSrv.FindOperand(op2);
            if (op3 != null)
                operandSrv.FindOperand(op3);
            if (op4 != null)
                operandSrv.FindOperand(op4);
            if (op5 != null)
                operandSrv.FindOperand(op5);
        }

        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            var F = ParameterRules.OfType(SymbolType.IntegerVariable, SymbolType.ShortVariable)
                    .BitsMax(24);
            // Null operands are filtered out, so missing arguments produce no error.
            ParameterRules.Apply(F, new[] { op1, op2, op3, op4, op5 }.Where(o => o != null)).PopulateTo(ec);
        }

        public override INyasmCode codegen(System.IServiceProvider provider)
        {
            var registerSrv = provider.GetService<Services.IRegisterService>();

            // M_QCI_ReadRollingCode zpg_dat1_ram_page, var1, zpg_dat0_ram_page, var0, var8_ram_page, var8, var4_ram_page, var4, var_status
            List<INyasmExpression> regs = new List<INyasmExpression>();
            // Operands are appended in order Op1 to Op5. A null one contributes nothing here, so
            // later operands move up.
            if (op1 != null)
                regs.AddRange(getOperandRegisters(op1, registerSrv));
            if (op2 != null)
                regs.AddRange(getOperandRegisters(op2, registerSrv));
            if (op3 != null)
                regs.AddRange(getOperandRegisters(op3, registerSrv));
            if (op4 != null)
                regs.AddRange(getOperandRegisters(op4, registerSrv));
            if (op5 != null)
                regs.AddRange(getOperandRegisters(op5, registerSrv));
            var result = new NyasmCodeCollection();
            // A list shorter than ten entries is padded to exactly ten. For example, two integer
            // operands give 4 entries, so (10 - 4) / 2 = 3 placeholder pairs are inserted. Because
            // the count is even, the division is exact.
            if (regs.Count < 10)
            {
                int c = (10 - regs.Count) / 2;
                for (int i = 0; i < c; i++)
                {
                    // Inserting at index 0 puts the placeholder pairs before the real operands, so
                    // the operands stay at the end of the argument list.
                    regs.InsertRange(0, getOperandRegisters(null, registerSrv));
                }
            }
            else if (regs.Count == 12)
            {
                // With exactly twelve entries, the first page/register pair is sent to a separate
                // M_QCI_DatToVar command with FirmwareApi.Var4Bit and 0, then removed so that ten
                // remain. Lengths above ten other than twelve pass through unchanged.
                result.AddCode(
                        new NyasmCommand("M_QCI_DatToVar", FirmwareApi.Var4Bit, regs[0], regs[1], CodegenHelper.AsExpression(0))
                    );
                regs.RemoveRange(0, 2);
            }
            // Any DatToVar command is added first, so it comes before the rolling-code command in
            // the collection.
            result.AddCode(new NyasmCommand("M_QCI_ReadRollingCode", regs));
            return result;
        }

        /// <summary>
        /// Maps one operand to its argument expressions. null gives the RamPageNoUsed/RamNoUsed
        /// placeholder pair. An integer variable gives its page and register name. A short variable
        /// gives four entries: high page and name, then low page and name, from the "h"/"l"
        /// suffixed registers. Any other type returns an empty array.
        /// </summary>
        private IEnumerable<INyasmExpression> getOperandRegisters(Operand op, Services.IRegisterService registers)
        {
            List<INyasmExpression> regs = new List<INyasmExpression>();
            if (op == null)
            {
                regs.AddRange(
                    new INyasmExpression[] { FirmwareApi.RamPageNoUsed, FirmwareApi.RamNoUsed }
                    );
            }
            else if (op.Type == SymbolType.IntegerVariable)
            {
                var reg = registers.GetRegisterByName(op.RegisterValue);
                regs.AddRange(
                    new INyasmExpression[] { CodegenHelper.AsExpression(reg.Page), CodegenHelper.AsExpression(op.RegisterValue) }
                    );
            }
            else if (op.Type == SymbolType.ShortVariable)
            {
                var regLo = registers.GetRegisterByName(op.RegisterValue + "l");
                var regHi = registers.GetRegisterByName(op.RegisterValue + "h");
                regs.AddRange(
                    new INyasmExpression[] { CodegenHelper.AsExpression(regHi.Page), CodegenHelper.AsExpression(op.RegisterValue + "h"), CodegenHelper.AsExpression(regLo.Page), CodegenHelper.AsExpression(op.RegisterValue + "l") }
                    );
            }
            return regs.ToArray();
        }

        /// <summary>
        /// Interrupt path types in which ReadRollingCode is forbidden.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new[] { 
                    PathType.Intr_T1SSR,
                    PathType.Intr_T1SSF,
                    PathType.Intr_T2SSR,
                    PathType.Intr_T2SSF,
                    PathType.Intr_IO0,
                    PathType.Intr_IO1,
                    PathType.Intr_ADL,
                    PathType.Intr_ADH
                };
            }
        }
    }
}
