/*
 * Handles a change of a pin's edge-loop switch by re-running, for the pin named in Pin, the loop
 * on/off, loop end, toggle, both trigger mode and trigger function rules, in that order.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    class NY4PlusRule_PIN_EdgeLoopChanged : AbstractPinRule<SwitchType>
    {
        public NY4PlusRule_PIN_EdgeLoopChanged(QSpeechProject project)
            : base(project)
        {
        }

        public override void Excuse()
        {
            NY4Option option = (NY4Option)this.Project.Option;
            // The pin is looked up by Pin; the new switch value is not read.
            NY4Pin pin = (NY4Pin)this.Project.Pins[base.Pin];
            NY4PlusRule.PIN_LoopOnOffRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_LoopEndRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_ToggleOnOffRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_TriggerModeRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_TriggerMode_2ndRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_TriggerFunctionRule(this.Project.Chip.Value, pin, option);

        }
    }
}
