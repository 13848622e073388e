/*
 * Handles a change of a pin's loop on/off switch by re-running only the loop end rule for that
 * pin; the loop end handler in turn calls the loop on/off rule.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    class NY4PlusRule_PIN_LoopOnOffChanged : AbstractPinRule<SwitchType>
    {
        public NY4PlusRule_PIN_LoopOnOffChanged(QSpeechProject project)
            : base(project)
        {
        }

        public override void Excuse()
        {
            NY4Option option = (NY4Option)this.Project.Option;
            NY4Pin pin = (NY4Pin)this.Project.Pins[base.Pin];
            NY4PlusRule.PIN_LoopEndRule(this.Project.Chip.Value, pin, option);
        }
    }
}
