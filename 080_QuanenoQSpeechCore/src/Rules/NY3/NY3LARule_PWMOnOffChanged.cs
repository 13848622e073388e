/*
 * When PWM toggle is switched, re-runs the rules for its key, debounce and play-end reset, in that
 * order.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    class NY3LARule_PWMOnOffChanged:AbstractRule<SwitchType>
    {
        public NY3LARule_PWMOnOffChanged(QSpeechProject project)
            : base(project) { }

        public override void Excuse()
        {
            var option = (NY3Option)this.Project.Option;            
            NY3LARule.OPTION_PWM_KeyRule(option);
            NY3LARule.OPTION_PWM_DebounceRule(option);
            NY3LARule.OPTION_PWM_PlayEndResetRule(option);

            // The key is read after the key rule has run, so the trigger-key rule acts on the key
            // that rule left in place; if no matching pin exists, that step is skipped.
            NY3Pin pin = null;
            if (OptionFactory.TryGetPin(this.Project.Pins, option.PWMToggle.Key.Value, out pin))
            {
                NY3LARule.OPTION_PWM_TriggerKeyRule(this.Project, pin);
            }
        }
    }
}
