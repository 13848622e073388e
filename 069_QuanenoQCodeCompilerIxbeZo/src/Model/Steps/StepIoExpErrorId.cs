/*
 * Emits a command that reads an IO expander's error id into a register operand. The operand is
 * resolved in collectInformation, validated, and then written out by its register name.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepIoExpErrorId : Step
    {
        /// <summary>
        /// Required, because every phase dereferences Op without a null check.
        /// </summary>
        public Operand Op { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            provider.GetService<IOperandService>().FindOperand(Op);
        }

        public override void validate(IServiceProvider provider)
        {
            provider.GetService<IOperandService>().ValidateOperand(provider, Op);
            IIoExpanderService exp = provider.GetService<IIoExpanderService>();
            IErrorCollect error = provider.GetService<IErrorCollect>();

            if (!exp.Enabled)
            {
                error.Add(Location, QCodeErrorId.OptionValueIsInvalid, "IO Expander");
            }

            // Op must be a RamBit within the BitsMax limit of 4. This rule runs even when the
            // expander feature is disabled, so both errors can be reported together.
            ParameterRules.Apply(
                ParameterRules.BitsMax(
                    ParameterRules.OfType(
                        SymbolType.RamBit
                        ), 4), Op).PopulateTo(error);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand(
                "M_QCI_EXPReadErrID",
                CodegenHelper.AsExpression(Op.RegisterValue)
            );
        }
    }
}
