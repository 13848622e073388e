/*
 * Handles a change of a pin's toggle switch by re-running the edge-loop rule and then both trigger
 * mode rules for the pin named in Pin; the edge-loop handler in turn re-runs the toggle rule.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    class NY4PlusRule_PIN_ToggleOnOffChanged : AbstractPinRule<SwitchType>
    {
        public NY4PlusRule_PIN_ToggleOnOffChanged(QSpeechProject project)
            : base(project)
        {
        }

        public override void Excuse()
        {
            NY4Option option = (NY4Option)this.Project.Option;
            NY4Pin pin = (NY4Pin)this.Project.Pins[base.Pin];
            NY4PlusRule.PIN_EdgeLoopRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_TriggerModeRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_TriggerMode_2ndRule(this.Project.Chip.Value, pin, option);
        }
    }
}
