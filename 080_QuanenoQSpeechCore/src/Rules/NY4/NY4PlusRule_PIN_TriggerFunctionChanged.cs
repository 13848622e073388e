/*
 * Handles a change of a pin's trigger function by re-running the OKY reset on/off rule for that
 * pin, which takes only the pin and the project.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    class NY4PlusRule_PIN_TriggerFunctionChanged : AbstractPinRule<PinTriggerFunciton>
    {
        public NY4PlusRule_PIN_TriggerFunctionChanged(QSpeechProject project)
            : base(project)
        {
        }

        public override void Excuse()
        {
            NY4Pin pin = (NY4Pin)this.Project.Pins[base.Pin];
            NY4PlusRule.PIN_OKYResetOnOffRule(pin, this.Project);
        }
    }
}
