/*
 * Reruns the changed pin's edge-loop rule, then both trigger mode rules, when its toggle on/off
 * switch changes. Edge-loop comes first, so the trigger mode rules run after it.
 */
using Quaneno.QSpeech.Core.Factory;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    internal class IxbeZoRule_PIN_ToggleOnOffChanged : AbstractPinRule<SwitchType>
    {
        public IxbeZoRule_PIN_ToggleOnOffChanged(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            var option = (NY4Option)Project.Option;

            // If the pin is not found, the rule returns. The block that follows is plain scoping
            // and runs only after a successful lookup.
            if (!OptionFactory.TryGetPin<NY4Pin>(Project.Pins, Pin, out NY4Pin k)) { return; }
            {
                //Pin_Edge Loop
                IxbeZoRule.PIN_EdgeLoopRule(Project.Chip.Value, k, option);
                //Pin_Trigger Mode
                IxbeZoRule.PIN_TriggerModeRule(Project.Chip.Value, k, option);
                //Pin_Trigger Mode 2nd
                IxbeZoRule.PIN_TriggerMode_2ndRule(Project.Chip.Value, k, option);
            }
        }
    }
}
