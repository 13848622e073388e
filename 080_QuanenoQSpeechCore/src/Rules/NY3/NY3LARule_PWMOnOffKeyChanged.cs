/*
 * When the PWM toggle key moves to another pin, runs the trigger-key rule on the previous pin
 * (ExValue) and then on the new one (Value). Both pins are thus re-evaluated against the current
 * option, and either step is skipped if its pin is absent.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    class NY3LARule_PWMOnOffKeyChanged:AbstractRule<PinType>
    {
        public NY3LARule_PWMOnOffKeyChanged(QSpeechProject project)
            : base(project) { }

        public override void Excuse()
        {
            // 重置就的腳位 Old = PinType
            NY3Pin pin = null;
            if (OptionFactory.TryGetPin(this.Project.Pins, this.ExValue, out pin))
            {
                NY3LARule.OPTION_PWM_TriggerKeyRule(this.Project, pin);
            }
            // 設定新的腳位 New = PinType
            if (OptionFactory.TryGetPin(this.Project.Pins, this.Value, out pin))
            {
                NY3LARule.OPTION_PWM_TriggerKeyRule(this.Project, pin);
            }
        }
    }
}
