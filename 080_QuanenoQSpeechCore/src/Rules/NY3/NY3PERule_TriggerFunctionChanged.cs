/*
 * When a trigger function changes, re-applies the reset on/off rule to both IO1 and IO3, whichever
 * pin changed.
 */
namespace Quaneno.QSpeech.Core.Rules.NY3
{
    using Quaneno.Bin.Core.Options;
    using Quaneno.QSpeech.Core.Factory;

    internal class NY3PERule_TriggerFunctionChanged : AbstractRule<PinTriggerFunciton>
    {
        public NY3PERule_TriggerFunctionChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            var pins = OptionFactory.GetPins<NY3Pin>(this.Project.Pins);

            NY3PERule.PIN_ResetOnOffRule(this.Project, PinType.IO1);
            NY3PERule.PIN_ResetOnOffRule(this.Project, PinType.IO3);
        }
    }
}
