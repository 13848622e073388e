/*
 * Handles a change of a pin's loop end switch by re-running the loop on/off rule and then the
 * level-sequential rule for the pin named in Pin.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    class NY4PlusRule_PIN_LoopEndChanged : AbstractPinRule<SwitchType>
    {
        public NY4PlusRule_PIN_LoopEndChanged(QSpeechProject project)
            : base(project)
        {
        }

        public override void Excuse()
        {
            NY4Option option = (NY4Option)this.Project.Option;
            NY4Pin pin = (NY4Pin)this.Project.Pins[base.Pin];
            NY4PlusRule.PIN_LoopOnOffRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_LevelSequentialRule(this.Project.Chip.Value, pin, option);
        }
    }
}
