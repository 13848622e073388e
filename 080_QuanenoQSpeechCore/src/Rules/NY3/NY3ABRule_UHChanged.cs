/*
 * When a pin's UH trigger mode changes, re-evaluates its RI trigger mode through
 * NY3ABRule.PIN_TriggerModeRule_RI. Nothing happens if the pin is missing, is not an NY3Pin, or if
 * the option is not an NY3Option.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3ABRule_UHChanged : AbstractPinRule<PinTriggerMode2>
    {
        public NY3ABRule_UHChanged(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            NY3Option option = Project.Option as NY3Option;
            NY3Pin pin = Project.Pins.ContainsKey(Pin) ? Project.Pins[Pin] as NY3Pin : null;
            if (option != null && pin != null)
            {
                NY3ABRule.PIN_TriggerModeRule_RI(pin, option);
            }
        }
    }
}
