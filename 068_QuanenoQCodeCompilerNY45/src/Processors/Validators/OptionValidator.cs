/*
 * Checks the program's option settings by running a list of option rules against prog.Option. A
 * package test-mode rule is added according to the chip body's family. NY4 and NY5 each get their
 * own test-mode rule; any other family runs only the fixed list.
 */
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Processors.Validators.OptionRules;
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators
{
    class OptionValidator : INy45Validator
    {
        public void Validate(IErrorCollect ec, QCodeProgramOld prog)
        {
            var rules = new List<IOptionValidateRule>
            {
                new BodySupportValidateRule(prog.Context.ServiceProvider),
                new OptionPinValidator(),
                new ShortDebouncePinValidateRule(prog),
                new SerialRxWithIrBitValidateRule(),
                new InvalidPinValidateRule(),
                new SerialRxValidateRule(),
                new IrValidateRule(),
                new HardwareFunctionValidateRule(),
                new RapidOffRule(),
                new ResetPinRule(),
                new ClientRule(),
                new LvdRule(),
                new ActionFrameRateRule(),
            };

            // The family here comes from prog.Body, not prog.Option. The added rule runs last,
            // after the fixed list in its given order.
            if (prog.Body.Family == ChipFamily.NY4)
            {
                rules.Add(new NY4PackageTestModeValidateRule(prog.Context.ServiceProvider));
            }
            else
            if (prog.Body.Family == ChipFamily.NY5)
            {
                rules.Add(new NY5PackageTestModeValidateRule(prog.Context.ServiceProvider));
            }

            foreach (var r in rules)
            {
                r.Validate(ec, prog.Option);
            }
        }


    }
}
