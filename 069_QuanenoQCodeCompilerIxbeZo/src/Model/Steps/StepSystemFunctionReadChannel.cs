/*
 * Emits M_QCI_ReadChannel with a high and a low destination built from one or two operands.
 * collectInformation resolves the operands through the operand service, and validate lets only
 * integers or registers within 8 bits pass. OpL is required and is used without a null check,
 * while OpH is optional and changes how the two arguments are formed.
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
    ///     Compiler step for system function read channel
    /// </summary>
    class StepSystemFunctionReadChannel : StepSystemFunction
    {
        /// <summary>
        ///     Low nibble of program counter
        /// </summary>
        public Operand OpL { get; set; }
        /// <summary>
        ///     High nibble of program counter
        /// </summary>
        public Operand OpH { get; set; }

        /// <summary>
        ///     Information collection
        /// </summary>
        /// <param name="provider">Service provider</param>
        public override void collectInformation(IServiceProvider provider)
        {
            var operandSrv = provider.GetService<IOperandService>();

            operandSrv.FindOperand(OpL);

            // OpH may be absent; only a present operand is resolved.
            if (OpH != null)
            {
                operandSrv.FindOperand(OpH);
            }
        }

        /// <summary>
        ///     Validation
        /// </summary>
        /// <param name="provider">Service provider</param>
        public override void validate(IServiceProvider provider)
        {
            IErrorCollect msg = provider.GetService<IErrorCollect>();
            // Null operands are filtered out first, so the single-operand form is checked only on
            // OpL and is not reported as missing OpH.
            ParameterRules.Apply(
                ParameterRules.BitsMax(ParameterRules.OfType(SymbolType.OpInt, SymbolType.OpRegister), 8),
                new[] { OpH, OpL }.Where(o => (o != null))).PopulateTo(msg);
        }

        /// <summary>
        ///     Code generation
        /// </summary>
        /// <param name="provider">Service provider</param>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            var registers = provider.GetService<IRegisterService>();
            var optionSrv = provider.GetService<IOptionService>();

            // With OpL alone, a register is split into its "h" and "l" halves, so a register value
            // R gives Rh and Rl. An integer value instead goes in the low slot, with RamNoUsed as
            // the high argument.
            if (OpH == null)
            {
                if (OpL.Type == SymbolType.OpRegister)
                {
                    return new NyasmCommand("M_QCI_ReadChannel", CodegenHelper.AsExpression(OpL.RegisterValue + "h"), CodegenHelper.AsExpression(OpL.RegisterValue + "l"));
                }
                else
                {
                    return new NyasmCommand("M_QCI_ReadChannel", FirmwareApi.RamNoUsed, CodegenHelper.AsExpression(OpL.RegisterValue));
                }
            }
            else
            {
                // With both operands, each is passed whole: OpH as the high argument and OpL as
                // the low one.
                return new NyasmCommand("M_QCI_ReadChannel", CodegenHelper.AsExpression(OpH.RegisterValue), CodegenHelper.AsExpression(OpL.RegisterValue));
            }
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
