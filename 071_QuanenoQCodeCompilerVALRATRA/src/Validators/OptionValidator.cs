/*
 * Runs a fixed list of option rules over the program's option section, and each rule adds its
 * findings to the shared error collector. A reported error does not stop the loop, so every rule
 * runs.
 */
using Quaneno.QCode.Compiler.VALRATRA.IOPinMappings;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.VALRATRA.Validators.PathRules;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators
{
    class OptionValidator : INy7Validator
    {
        public void Validate(IErrorCollect ec, QCodeProgram prog)
        {
            // Rules run in array order, which sets the order of their reports. Three rules receive
            // the service provider, and one receives the program itself for its pin mapping.
            var rules = new IOptionValidateRule[]
            {
				new BodySupportValidateRule(prog.Context.ServiceProvider),
				new ShortDebouncePinValidateRule(prog),
				new RfcValidateRule(prog.Context.ServiceProvider),
                new IrValidateRule(),
				new SerialRxWithIrBitValidateRule(),
                new MiscValidateRule(),
				new RapidOffRule(),
				new ClientRule(),
                new PackageTestModeValidateRule(prog.Context.ServiceProvider),
                new ActionFrameRateRule(),
            };
            foreach (var item in rules)
            {
                item.Validate(ec, prog.Option);
            }
        }
    }
}
