/*
 * Emits M_QCI_ReadRollingCode with exactly five destination arguments taken from up to five
 * optional operands, and sets the ROLLING_CODE configuration flag. Each operand is resolved
 * through the operand service, and validate lets only integers within 24 bits pass. codegen
 * expands each operand into one expression for an integer or two for a register. It then pads at
 * the front with RamNoUsed, or, when there are six expressions, moves the first one out through a
 * separate DatToVar command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;


namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    /// <summary>
    ///     Compiler step for system function read rolling code
    /// </summary>
    class StepSystemFunctionReadRollingCode : StepSystemFunction, INY4plusStep
    {
        /// <summary>
        ///     Flag of If the step supports NY4+ program header
        /// </summary>
        public bool SupportsNY4plus => true;
        /// <summary>
        /// The methods read these backing fields directly; a null field means the operand was not
        /// given and is skipped everywhere.
        /// </summary>
        Operand op1;
        public Operand Op1 { get => op1; set => op1 = value; }
        Operand op2;
        public Operand Op2 { get => op2; set => op2 = value; }
        Operand op3;
        public Operand Op3 { get => op3; set => op3 = value; }
        Operand op4;
        public Operand Op4 { get => op4; set => op4 = value; }
        Operand op5;
        public Operand Op5 { get => op5; set => op5 = value; }

        /// <summary>
        ///     Information collection
        /// </summary>
        /// <param name="provider">Service provider</param>
        public override void collectInformation(IServiceProvider provider)
        {
            var cfgSrv = provider.GetService<IProgramConfigService>();
            var operandSrv = provider.GetService<IOperandService>();
            cfgSrv.Set(ConfigId.ROLLING_CODE);

            if (op1 != null) operandSrv.FindOperand(op1);
            if (op2 != null) operandSrv.FindOperand(op2);
            if (op3 != null) operandSrv.FindOperand(op3);
            if (op4 != null) operandSrv.FindOperand(op4);
            if (op5 != null) operandSrv.FindOperand(op5);
        }

        /// <summary>
        ///     Validation
        /// </summary>
        /// <param name="provider">Service provider</param>
        public override void validate(IServiceProvider provider)
        {
            // Null operands are filtered out, so any subset of the five operands can be given.
            IErrorCollect msg = provider.GetService<IErrorCollect>();

            ParameterRules.Apply(
                ParameterRules.BitsMax(ParameterRules.OfType(SymbolType.OpInt), 24),
                new[] { op1, op2, op3, op4, op5 }.Where(o => o != null)).PopulateTo(msg);
        }

        /// <summary>
        ///     Generate code
        /// </summary>
        /// <param name="provider">Service provider</param>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            var regSrv = provider.GetService<IRegisterService>();
            var regs = new List<INyasmExpression>();

            if (op1 != null) regs.AddRange(getOperandRegisters(op1, regSrv));
            if (op2 != null) regs.AddRange(getOperandRegisters(op2, regSrv));
            if (op3 != null) regs.AddRange(getOperandRegisters(op3, regSrv));
            if (op4 != null) regs.AddRange(getOperandRegisters(op4, regSrv));
            if (op5 != null) regs.AddRange(getOperandRegisters(op5, regSrv));

            NyasmCodeCollection result = new NyasmCodeCollection();

            // Padding goes at the front so the given operands stay in the last slots. Example: two
            // integers a and b give [a, b], then three RamNoUsed entries are inserted, giving
            // [RamNoUsed, RamNoUsed, RamNoUsed, a, b].
            if (regs.Count < 5)
            {
                for (int i = 0, n = 5 - regs.Count; i < n; i++)
                {
                    regs.InsertRange(0, getOperandRegisters(null, regSrv));
                }
            }
            else if (regs.Count == 6)
            {
                // With six expressions, for example from one register operand plus four integers,
                // the first is written by DatToVar with Var4Bit and 0 and then removed, leaving
                // five for the read command. A count of exactly five, or more than six, is passed
                // on unchanged.
                result.AddCode(new NyasmCommand("M_QCI_DatToVar", FirmwareApi.Var4Bit, regs[0], CodegenHelper.AsExpression(0)));
                regs.RemoveRange(0, 1);
            }

            // The final expression list becomes the argument list, in order.
            result.AddCode(new NyasmCommand("M_QCI_ReadRollingCode", regs));

            return result;

        }

        /// <summary>
        /// Maps an operand to its argument expressions: null gives one RamNoUsed, an integer gives
        /// its value, and a register gives its "h" half followed by its "l" half. Any other type
        /// gives nothing.
        /// </summary>
        private IEnumerable<INyasmExpression> getOperandRegisters(Operand op, IRegisterService registers)
        {
            List<INyasmExpression> regs = new List<INyasmExpression>(); ;

            if (op == null)
            {
                regs.AddRange(new INyasmExpression[] { FirmwareApi.RamNoUsed });
            }
            else
            {

                if (op.Type == SymbolType.OpInt)
                {
                    regs.AddRange(new INyasmExpression[] { CodegenHelper.AsExpression(op.RegisterValue) });
                }
                else if (op.Type == SymbolType.OpRegister)
                {
                    regs.AddRange(new INyasmExpression[] { CodegenHelper.AsExpression(op.RegisterValue + "h"), CodegenHelper.AsExpression(op.RegisterValue + "l") });
                }

            }

            return regs.ToArray();
        }

        /// <summary>
        /// Forbidden in paths
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths => new List<PathType>()
        {
            PathType.FG, PathType.BG1, PathType.BG2, PathType.System,
            PathType.SFX1, PathType.SFX2, PathType.SFX3, PathType.SFX4, PathType.SFX5
        };
    }
}
