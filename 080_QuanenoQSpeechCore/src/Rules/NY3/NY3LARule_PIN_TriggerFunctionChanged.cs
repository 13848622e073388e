/*
 * When a pin's trigger function changes, re-runs that pin's reset on/off rule against the project.
 * A pin missing from the project's pin table is ignored.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    /// <summary>
    /// Pin RESET ON/OFF
    /// </summary>
    class NY3LARule_PIN_TriggerFunctionChanged : AbstractPinRule<PinTriggerFunciton>
    {
        public NY3LARule_PIN_TriggerFunctionChanged(QSpeechProject project)
            : base(project) { }

        public override void Excuse()
        {
            NY3Pin pin = null;
            if (OptionFactory.TryGetPin(this.Project.Pins, this.Pin, out pin))
            {
                NY3LARule.PIN_ResetOnOffRule(this.Project, pin);
            }
        }
    }
}
