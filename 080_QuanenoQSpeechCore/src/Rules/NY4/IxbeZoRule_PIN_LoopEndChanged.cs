/*
 * Reruns the changed pin's loop on/off rule, then its level-sequential rule, when the pin's
 * loop-end switch changes. A pin that is not found as an NY4Pin leaves everything unchanged.
 */
using Quaneno.QSpeech.Core.Factory;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    internal class IxbeZoRule_PIN_LoopEndChanged : AbstractPinRule<SwitchType>
    {
        public IxbeZoRule_PIN_LoopEndChanged(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            var option = (NY4Option)Project.Option;

            if (!OptionFactory.TryGetPin<NY4Pin>(Project.Pins, Pin, out NY4Pin k)) { return; }
            {
                //Pin_Loop On/Off
                IxbeZoRule.PIN_LoopOnOffRule(Project.Chip.Value, k, option);
                //Pin_Level Sequential
                IxbeZoRule.PIN_LevelSequentialRule(Project.Chip.Value, k, option);
            }
        }
    }
}
