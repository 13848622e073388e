/*
 * Runs the option rules one after another against the program's option block, and they all add to
 * one shared error collector.
 */
using Quaneno.QCode.Compiler.NY9T.Model;
namespace Quaneno.QCode.Compiler.NY9T.Validators
{
    internal class OptionValidator : INY9TValidator
    {
        public void Validate(IErrorCollect ec, QCodeProgram prog)
        {
            // The rules are built fresh on each call, and the body and debounce rules take their
            // dependencies from the program.
            var rules = new IOptionValidateRule[]
            {
                new BodySupportValidateRule(prog.Context.ServiceProvider),
                new ShortDebouncePinValidateRule(prog),
                new EnforceCalibrateAndSwResetRule(),
                new ClientRule(),
                new ActionFrameRateRule()
            };
            foreach (var rule in rules)
            {
                rule.Validate(ec, prog.Option);
            }
        }
    }
}
