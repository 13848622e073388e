/*
 * When a pin's UH trigger mode changes, re-applies the toggle on/off option rule and then the
 * pin's RI trigger mode rule.
 */
namespace Quaneno.QSpeech.Core.Rules.NY3
{
    using Quaneno.Bin.Core.Options;
    using Quaneno.QSpeech.Core.Factory;

    internal class NY3PERule_UHChanged : AbstractPinRule<PinTriggerMode2>
    {
        public NY3PERule_UHChanged(QSpeechProject project) : base(project)
        {
        }
        public override void Excuse()
        {
            var option = this.Project.Option as NY3Option;

            // A pin that is not in the project stops the rule before any option is touched.
            if (!OptionFactory.TryGetPin<NY3Pin>(this.Project.Pins, Pin, out NY3Pin pin))
                return;

            NY3PERule.OPTION_ToggleOnOffRule(this.Project);
            // The RI rule needs an NY3Option; with any other option type only the toggle rule
            // runs.
            if (option != null)
            {
                NY3PERule.PIN_TriggerModeRule_RI(pin, option);
            }
        }
    }
}
