/*
 * Reruns only the changed pin's loop-end rule when its loop on/off switch changes. Together with
 * the loop-end rule, each of these two switches reruns the other's rule. A missing pin returns
 * with no change.
 */
using Quaneno.QSpeech.Core.Factory;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    internal class IxbeZoRule_PIN_LoopOnOffChanged : AbstractPinRule<SwitchType>
    {
        public IxbeZoRule_PIN_LoopOnOffChanged(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            var option = (NY4Option)Project.Option;

            if (!OptionFactory.TryGetPin<NY4Pin>(Project.Pins, Pin, out NY4Pin k)) { return; }
            {
                //Pin_Loop End
                IxbeZoRule.PIN_LoopEndRule(Project.Chip.Value, k, option);
            }
        }
    }
}
