/*
 * Runs every NY6-specific validator against the program in a fixed order, then two common
 * validators, all writing into the same error collector. No validator stops the chain, so errors
 * from every stage accumulate.
 */
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.Validator;

namespace Quaneno.QCode.Compiler.NY6.Validators
{
    /// <summary>
    /// 依序執行所有 NY6 驗證
    /// </summary>
    class Ny6ValidateRule : IModelValidator
    {
        public void Validate(IErrorCollect ec, IQCodeProgram model)
        {
            // The cast throws if the model is not a QCodeProgram, so this rule works only with
            // that model type.
            QCodeProgram prog = (QCodeProgram)model;

            // Validators are constructed fresh on each call, and several take the program's
            // service provider or context. Errors are added in list order; for example, macro step
            // errors are added before macro cycle errors.
            INy6Validator[] validators = new INy6Validator[]
            {
                new OptionValidator(),
                new ActionFileValidator(),
                new ActionValidator(prog.Context.ServiceProvider),
                new IoPinSectionValidator(),
                new IoSectionValidator(),
                new VoiceFileValidator(),
                new MdbValidator(),
                new SpiFlashValidator(prog.Context),
                new TableValidator(),
                new AsmValidator(),
                new SymbolValidator(),
                new InputStateValidator(),
                new OutputStateValidator(),
                new MelodyMarkValidator(),
                new NoteOnStateValidator(),
                new VdxLabelValidateRule(),
                new VoiceMixModeWithTimerValidateRule(),
                new NY6PJValidatorRule(),
                new PathValidator(),
                new LvdPathValidateRule(),
                new SentenceValidator(prog.Context.ServiceProvider),
                new MacroValidator(prog.Context.ServiceProvider),
                new SubroutineValidator(prog.Context.ServiceProvider),
                new MacroCyclicExpandValidator(),
                new SubroutineRecursionValidator(),
            };
            foreach (INy6Validator validator in validators)
            {
                validator.Validate(ec, prog);
            }

            // These validators take the program through the IModelValidator interface and run
            // after every NY6 check.
            IModelValidator[] commonValidators = new IModelValidator[]
            {
                new SupportedSectionValidator(),
                new DuplicateFileValidator(prog.Context.ServiceProvider),
            };
            foreach (IModelValidator validator in commonValidators)
            {
                validator.Validate(ec, prog);
            }
        }
    }
}
