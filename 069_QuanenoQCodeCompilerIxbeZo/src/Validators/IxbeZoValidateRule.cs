/*
 * Validates a compiled IxbeZo program in two stages. First a fixed list of validators runs, each
 * pulling what it needs from the service provider. Then two model validators run, and they receive
 * the program itself. Every check writes into the error collector passed to Validate.
 */
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.Validator;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators
{
    /// <summary>
    /// Runs every IxbeZo validator in a fixed order, then the model-level section check; all
    /// errors go to the same collector, and no validator stops the others.
    /// </summary>
    internal class IxbeZoValidateRule : IModelValidator
    {
        /// <summary>
        /// Kept from construction and handed to every provider-based validator and to
        /// DuplicateFileValidator; Validate reads no services itself.
        /// </summary>
        IServiceProvider provider;
        public IxbeZoValidateRule(IServiceProvider provider)
        {
            this.provider = provider;
        }

        public void Validate(IErrorCollect ec, IQCodeProgram model)
        {
            // The cast throws InvalidCastException when the model is not a QCodeProgram, before
            // any validator runs.
            var program = (QCodeProgram)model;
            // Validator instances are built anew on each call, so no validator state carries over
            // between validations, and they add errors in array order.
            var validators = new IIxbeZoValidator[]{
                new OptionValidator(),
                new ActionFileValidator(),
                new ActionValidator(),
                new PioFileValidator(),
                new VoiceFileValidator(),
                new QioValidator(),
                new QfidValidator(),
                new IoSectionValidator(),
                new MdbValidator(),
                new TableValidator(),
                new AsmValidator(),
                new SymbolValidator(),
                new InputStateValidator(),
                new OutputStateValidator(),
                new MelodyMarkValidator(),
                new NoteOnStateValidator(),
                new VdxLabelValidateRule(),
                new PathValidator(),
                new MacroValidator(),
                new SubroutineValidator(),
                new SentenceValidator(),
                new MacroCyclicExpandValidator(),
                new PwmStepValidator(),
                new PwmMarkStateValidator(),
                new WaveMarkStateValidator(),
                new ActionMarkValidator(),
                new SubroutineRecursionValidator(),
                new NY4plusStepValidator(),
                new IoExpanderValidator(),
                new IoExpanderInputStateValidator(),
                new IoExpanderOutputStateValidator(),
            };
            foreach (var item in validators)
            {
                item.Validate(ec, provider);
            }
            // These take the cast program instead of the provider and run only after every
            // provider-based validator has finished.
            var modelValidators = new IModelValidator[]
            {
                new SupportedSectionValidator(),
                new DuplicateFileValidator(provider),
            };
            foreach (var item in modelValidators)
            {
                item.Validate(ec, program);
            }
        }
    }
}
