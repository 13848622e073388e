/*
 * Checks each configured pin's statement for reserved words that conflict with its mode. Output
 * pins may not use PWUP or WAKEUP, and input pins that are neither pulled high nor pulled low may
 * not use UNPLUS, UNMINUS or INTR. Apply picks the branch from the pin's mode. Each branch asks
 * IoValidateRuleHelper for the location of every prohibited word and reports one error per word
 * found.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.IoRules {
    class NY5IoSettingValidateRule : IIoValidatorRule {
        public void Apply(NY45IoSetting setting, IErrorCollect ec) {
            foreach(var item in setting.Pins) {
                // Pins without a statement of their own are skipped; only set pins have words to
                // check.
                if (setting.IsPinSet(item.Name)) {
                    var pinSetting = setting.SettingOf(item.Name);
                    switch (pinSetting.Mode) {
                        case PinMode.Input:
                            validateAsInput(setting, item.Name, ec);
                            break;
                        case PinMode.Output:
                        case PinMode.Low:
                        // Any mode other than Input, including modes not listed, is validated as
                        // output.
                        default:
                            validateAsOutput(setting, item.Name, ec);
                            break;
                    }
                }
            }
        }

        private void validateAsOutput(NY45IoSetting setting, PinName name, IErrorCollect ec) {
            var prohibitWood = new ReservedWordId[] { ReservedWordId.PWUP, ReservedWordId.WAKEUP };
            foreach(var prohibit in prohibitWood){
                var location = IoValidateRuleHelper.FindReservedIdLocationOfPinStatement(setting, name, prohibit);
                // NO_LOCATION is the helper's not-found marker, so an error is added only when the
                // word actually appears.
                if (location != Location.NO_LOCATION) {
                    ec.Add(location, QCodeErrorId.RESERVED_ID_PROHIBIT_IN_PIN_STATEMENT, 
                        ReservedWordIdHelper.GetKeyword(prohibit, SectionId.IO)
                    );
                }
            }
        }

        private void validateAsInput(NY45IoSetting setting, PinName name, IErrorCollect ec) {
            var pinSetting = setting.SettingOf(name);
            // A pull-high or pull-low input passes without checks, so the prohibited words are
            // rejected only on inputs with neither pull.
            if (pinSetting.InputMode == PinInputMode.PullHigh
                || pinSetting.InputMode == PinInputMode.PullLow) {
                return;
            }

            var prohibitWood = new ReservedWordId[] { ReservedWordId.UNPLUS, ReservedWordId.UNMINUS, ReservedWordId.INTR };
            foreach (var prohibit in prohibitWood) {
                var location = IoValidateRuleHelper.FindReservedIdLocationOfPinStatement(setting, name, prohibit);
                if (location != Location.NO_LOCATION) {
                    // The message carries the word's keyword text for the IO section.
                    ec.Add(location, QCodeErrorId.RESERVED_ID_PROHIBIT_IN_PIN_STATEMENT,
                        ReservedWordIdHelper.GetKeyword(prohibit, SectionId.IO)
                    );
                }
            }
        }
    }
}
