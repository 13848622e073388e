/*
 * When the PWM toggle debounce changes, runs the debounce rule on whichever pin is currently the
 * PWM toggle key. If that key names no pin in the project, nothing happens.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    class NY3LARule_PWMDebounceChanged:AbstractRule<DebounceType>
    {
        public NY3LARule_PWMDebounceChanged(QSpeechProject project)
            : base(project) { }

        public override void Excuse()
        {
            NY3Option option = (NY3Option)this.Project.Option;
            NY3Pin pin = null;
            if (OptionFactory.TryGetPin(this.Project.Pins, option.PWMToggle.Key.Value, out pin))
            {
                NY3LARule.PIN_DebounceRule(option, pin);
            }
        }
    }
}
