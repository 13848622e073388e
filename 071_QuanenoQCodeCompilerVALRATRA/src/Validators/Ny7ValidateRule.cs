/*
 * Checks one compiled program by running a fixed list of VALRATRA-specific validators and then two
 * shared validators, all writing into the same error collector. The constructor keeps the build
 * environment, and its service container is handed to the validators whose constructors take one.
 */
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.VALRATRA.Validators;
using Model = Quaneno.QCode.Compiler.VALRATRA.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators
{
    internal class Ny7ValidateRule : IModelValidator
    {
        private readonly BuildEnvironment context;

        public Ny7ValidateRule(BuildEnvironment context)
        {
            this.context = context;
        }

        public void Validate(IErrorCollect ec, IQCodeProgram model)
        {
            IServiceContainer sc = context.ServiceProvider;

            // Array order is run order, so these checks run one after another as listed, ending
            // with the macro cyclic-expansion and subroutine-recursion checks.
            var v1arr = new INy7Validator[]{
                new OptionValidator(),
                new ActionFileValidator(),
                new VoiceFileValidator(),
                new PathValidator(sc),
                new MacroValidator(sc),
                new IoPinSectionValidator(),
                new IoSectionValidator(),
                new TableValidator(),
                new AsmValidator(),
                new SymbolValidator(),
                new MdbValidator(),
                new InputStateValidator(),
                new OutputStateValidator(),
                new MelodyMarkValidator(sc),
                new NoteOnStateValidator(sc),
                new ActionValidator(),
                new ActionMarkValidator(sc),
                new QfidValidator(),
                new SentenceValidator(sc),
                new VdxLabelValidateRule(),
                new MacroCyclicExpandValidator(),
                new SubroutineRecursionValidator()
            };

            // These shared validators always run after all VALRATRA-specific ones.
            var v2arr = new IModelValidator[]{
                new Quaneno.QCode.Compiler.Validator.SupportedSectionValidator(),
                new Quaneno.QCode.Compiler.Validator.DuplicateFileValidator(sc)
            };

            // The cast throws InvalidCastException for any IQCodeProgram that is not
            // Model.QCodeProgram, so this rule only accepts programs from the VALRATRA model.
            var m = (Model.QCodeProgram)model;
            // The loops never inspect ec, so errors reported by one validator do not stop the
            // later ones from running on the same program.
            foreach (var v in v1arr) v.Validate(ec, m);
            // The same cast model goes to the shared validators, even though they are typed
            // against the general IModelValidator interface.
            foreach (var v in v2arr) v.Validate(ec, m);
        }
    }
}
