/*
 * When a pin's trigger function changes, only the on/off reset rule runs, and only for that pin,
 * given by Pin.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3DBRule_PIN_TriggerFunctionChanged : AbstractPinRule<PinTriggerFunciton>
    {
        public NY3DBRule_PIN_TriggerFunctionChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            NY3DBRule.PIN_ResetOnOffRule(Project, Pin);
        }
    }
}
