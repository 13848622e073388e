/*
 * When a pin's UH trigger mode changes, re-runs that pin's RI trigger-mode rule. A missing pin, a
 * non-NY3 pin or a non-NY3 option skips the rule.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    class NY3LARule_UHChanged : AbstractPinRule<PinTriggerMode2>
    {
        public NY3LARule_UHChanged(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            NY3Option option = this.Project.Option as NY3Option;
            NY3Pin pin = this.Project.Pins.ContainsKey(this.Pin) ? this.Project.Pins[this.Pin] as NY3Pin : null;
            if (option != null && pin != null)
            {
                NY3LARule.PIN_TriggerModeRule_RI(pin, option);
            }
        }
    }
}
