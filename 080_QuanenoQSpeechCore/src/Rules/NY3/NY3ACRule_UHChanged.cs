/*
 * When a pin's UH trigger mode changes, reapplies the RI trigger mode rule for that pin. It does
 * nothing unless the option is an NY3Option and the pin key exists holding an NY3Pin.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY3 {
    internal class NY3ACRule_UHChanged
        : AbstractPinRule<PinTriggerMode2> {
        public NY3ACRule_UHChanged(QSpeechProject project)
            : base(project) {
        }


        public override void Excuse() {
            var option = Project.Option as NY3Option;

            var pin = Project.Pins.ContainsKey(Pin) ?
                    Project.Pins[Pin] as NY3Pin : default;

            if (option != null && pin != null) {
                NY3ACRule.PIN_TriggerModeRule_RI(pin, option);
            }
        }
    }
}
