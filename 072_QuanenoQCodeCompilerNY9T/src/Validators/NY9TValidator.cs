/*
 * Checks a compiled program model by running a fixed list of validators against it, all reporting
 * into one shared error collector. The device-specific validators run first, in array order,
 * followed by the general model validators. Validators that need services receive the build
 * environment's service provider.
 */
using Quaneno.QCode.Compiler.Validator;
using Quaneno.QCode.Compiler.NY9T.Validators;
using Quaneno.QCode.Compiler.NY9T.Model;

namespace Quaneno.QCode.Compiler.NY9T.Validators
{
    class NY9TValidator : IModelValidator
    {
        /// <summary>
        /// Only its service provider is read, once per Validate call.
        /// </summary>
        private BuildEnvironment context;

        public NY9TValidator(BuildEnvironment context)
        {
            this.context = context;
        }

        public void Validate(IErrorCollect ec, IQCodeProgram model)
        {
            var provider = context.ServiceProvider;
            // A fresh set of validators is built on each call; array order is the order they run.
            INY9TValidator[] validators = new INY9TValidator[] { 
                new OptionValidator(),
				new IoPinSectionValidator(),
				new IoSectionValidator(),
				new ActionFileValidator(),
				new ActionValidator(),
				new AsmValidator(),
				new InputStateValidator(provider),
				new OutputStateValidator(provider),				
				new TouchkeyFileValidator(provider),
				new TableValidator(provider),
				new PathValidator(provider),
				new MacroValidator(),
                new SubroutineValidator(provider),
                new SentenceValidator(provider),
                new ActionMarkValidator(provider),
                new SymbolValidator(),
				new VdxPinValidateRule(),
				new MacroCyclicExpandValidator(),
                new SubroutineRecursionValidator()
            };
            IModelValidator[] validators2 = new IModelValidator[] { 
                new DuplicateFileValidator(provider),
                new SupportedSectionValidator(),
            };

            // The cast throws InvalidCastException if the model is any other IQCodeProgram
            // implementation.
            var progm = (QCodeProgram)model;
            // Nothing checks ec between calls, so later validators still run after earlier ones
            // report errors.
            foreach (var validator in validators)
            {
                validator.Validate(ec, progm);
            }
            foreach (var validator in validators2)
            {
                validator.Validate(ec, progm);
            }
        }
    }
}
