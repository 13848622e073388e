/*
 * When a pin's noise-trigger switch changes, looks up the rule's pin and re-runs its IO-mode rule
 * and then its trigger-mode rule. If the pin is not in the project's pin table, the rule returns
 * without doing anything.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    class NY3LARule_NoiseTriggerChanged : AbstractPinRule<SwitchType>
    {
        public NY3LARule_NoiseTriggerChanged(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            NY3Option option = (NY3Option)this.Project.Option;
            NY3Pin pin = null;
            if (!OptionFactory.TryGetPin(this.Project.Pins, this.Pin, out pin))
            {
                return;
            }
            NY3LARule.PIN_IOModeRule(option, pin);
            NY3LARule.PIN_TriggerModeRule(option, pin);
        }
    }
}
