/*
 * Reruns the dependent pin rules when a pin's edge-loop switch changes. The rule looks up the
 * changed pin as an NY4Pin and reruns its loop on/off, loop end, toggle, trigger mode, second
 * trigger mode and trigger function rules, in that order.
 */
using Quaneno.QSpeech.Core.Factory;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    internal class IxbeZoRule_PIN_EdgeLoopChanged : AbstractPinRule<SwitchType>
    {
        public IxbeZoRule_PIN_EdgeLoopChanged(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            var option = (NY4Option)Project.Option;

            // If the pin is not found, the rule returns with nothing changed. The braced block
            // after the return is a plain block, not an else, so it runs whenever the lookup
            // succeeds.
            if (!OptionFactory.TryGetPin<NY4Pin>(Project.Pins, Pin, out NY4Pin k)) { return; }
            {
                //Pin_Loop On/Off
                IxbeZoRule.PIN_LoopOnOffRule(Project.Chip.Value, k, option);
                //Pin_Loop End
                IxbeZoRule.PIN_LoopEndRule(Project.Chip.Value, k, option);
                //Pin_Toggle On/Off
                IxbeZoRule.PIN_ToggleOnOffRule(Project.Chip.Value, k, option);
                //Pin_Trigger Mode
                IxbeZoRule.PIN_TriggerModeRule(Project.Chip.Value, k, option);
                //Pin_Trigger Mode 2nd
                IxbeZoRule.PIN_TriggerMode_2ndRule(Project.Chip.Value, k, option);
                //Pin_Trigger Function
                IxbeZoRule.PIN_TriggerFunctionRule(Project.Chip.Value, k, option);
            }
        }
    }
}
