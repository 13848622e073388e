/*
 * Runs the full NY45 validation of a program. The model is cast to QCodeProgramOld, each
 * NY45-specific validator runs in a fixed order against the same error collector, and then the
 * common validators run. Errors accumulate rather than stopping the run, so later validators also
 * see programs that earlier ones already reported.
 */
using System;
using Quaneno.QCode.Compiler.Validator;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators
{
    class Ny45ValidateRule : IModelValidator
    {
        System.IServiceProvider provider;
        public Ny45ValidateRule(System.IServiceProvider provider)
        {
            this.provider = provider;
        }

        /// <summary>
        /// The cast throws InvalidCastException for any other model type, before any rule runs.
        /// </summary>
        public void Validate(IErrorCollect ec, IQCodeProgram model)
        {
            //1. Ny45 Rule
            var m = (NY45.Model.QCodeProgramOld)model;
            // Validators are created fresh on each call and run in array order. PathValidator
            // comes before MacroValidator, so it validates macro steps before MacroValidator
            // reassigns their FgPath and BgPath. Those that take a provider get this instance's
            // provider.
            var ny45Rules = new INy45Validator[] {
                new OptionValidator(),
                new EnvelopeFileValidator(),
                new ActionFileValidator(),
                new ToneFileValidator(),
                new InstrumentFileValidator(),
                new MdbValidator(),
                new ActionValidator(provider),

                new QioValidator(),
                new IoPinSectionValidator(),
                new IoSectionValidator(),

                new TableValidator(provider),

                new AsmValidator(),
                new SymbolValidator(),

                new VoiceFileValidator(),
                new InputStateValidator(),
                new OutputStateValidator(),
                new WaveMarkValidator(),
                new MelodyMarkValidator(),
                new NoteOnStateValidator(),

                new DuplicateFileValidator(),
                new ActionMarkValidator(provider),

                new PathValidator(provider),//Path Should be validated after Options and io

                new MacroValidator(provider),

                new SubroutineValidator(provider),

                new SentenceValidator(provider),

                new NY45.Processors.Validators.SpecialRules.VdxLabelValidateRule(),
                new NY45.Processors.Validators.SpecialRules.IrrxWithQioValidateRule(),
                new NY45.Processors.Validators.SpecialRules.NY5PJValidatorRule(),
                new MacroCyclicExpandValidator(),
                new SubroutineRecursionValidator(),
                new NY45.Processors.Validators.SpecialRules.QioUsageValidator()
            };
            foreach (var r in ny45Rules)
            {
                r.Validate(ec, m);
            }

            //2. Common Rule

            var rules = new IModelValidator[]
            {
                new Quaneno.QCode.Compiler.Validator.SupportedSectionValidator()
            };
            // The common rules get the same cast program and collector, after every NY45 rule has
            // run.
            foreach(var r in rules)
            {
                r.Validate(ec, m);
            }
        }
    }
}
