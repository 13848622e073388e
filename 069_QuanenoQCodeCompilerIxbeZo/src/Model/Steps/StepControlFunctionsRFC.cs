/*
 * Defines compiler steps that switch RFC off and on and read an RFC level. Each step's validate
 * requires the RFCEnable, RFCClock and RFCIo options together, and adds one CommandRequiresOption
 * error with the text RFC when any of them is missing. Codegen emits a single Nyasm macro command
 * per step. Only the level step carries an operand: collectInformation passes it to
 * IOperandService.FindOperand, validate checks it, and codegen passes it on as an identifier built
 * from its RegisterValue.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    internal class StepRfcOff : Step
    {
        /// <summary>
        /// Nothing to resolve here, since the step has no operands.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IServiceProvider provider)
        {
            var errors = provider.GetService<IErrorCollect>();
            var options = provider.GetService<IOptionService>();

            // All three options are required, so one missing option is enough to fail, and it
            // still produces just one error.
            if (options.IsOptionSet(OptionId.RFCEnable) == false
                || options.IsOptionSet(OptionId.RFCClock) == false
                || options.IsOptionSet(OptionId.RFCIo) == false)
            {
                errors.Add(Location, QCodeErrorId.CommandRequiresOption, "RFC");
                return;
            }
        }

        /// <summary>
        /// Codegen does not recheck the options; it always emits the parameterless macro.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_RFCOff");
        }
    }

    internal class StepRfcOn : Step
    {
        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IServiceProvider provider)
        {
            var errors = provider.GetService<IErrorCollect>();
            var options = provider.GetService<IOptionService>();

            if (options.IsOptionSet(OptionId.RFCEnable) == false
                || options.IsOptionSet(OptionId.RFCClock) == false
                || options.IsOptionSet(OptionId.RFCIo) == false)
            {
                errors.Add(Location, QCodeErrorId.CommandRequiresOption, "RFC");
                return;
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_RFCOn");
        }
    }

    internal class StepSystemFunctionRfcLevel : StepSystemFunction
    {
        private Operand op;

        public Operand Operand
        {
            get { return op; }
            set { op = value; }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            provider.GetService<IOperandService>().FindOperand(op);
        }

        public override void validate(IServiceProvider provider)
        {
            var errors = provider.GetService<IErrorCollect>();
            var options = provider.GetService<IOptionService>();
            var operands = provider.GetService<IOperandService>();

            if (options.IsOptionSet(OptionId.RFCEnable) == false
                || options.IsOptionSet(OptionId.RFCClock) == false
                || options.IsOptionSet(OptionId.RFCIo) == false)
            {
                errors.Add(Location, QCodeErrorId.CommandRequiresOption, "RFC");
                // Returning early skips the operand checks, so a program without the RFC options
                // reports only the option error for this step.
                return;
            }

            operands.ValidateOperand(provider, op);
            // The operand must be a Number symbol; rule failures are added to the shared error
            // collector rather than thrown.
            ParameterRules.Apply(ParameterRules.OfType(SymbolType.Number), op).PopulateTo(errors);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // The level is passed as an identifier expression taken from RegisterValue, not as a
            // literal number.
            return new NyasmCommand("M_QCI_RFCLevel", new NyasmIdentifierExpression(op.RegisterValue));
        }
    }
}
