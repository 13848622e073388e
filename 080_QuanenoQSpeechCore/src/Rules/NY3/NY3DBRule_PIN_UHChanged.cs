/*
 * Reacts to a pin's UH trigger mode change. It re-runs the toggle on/off rule and then that pin's
 * RI trigger mode rules.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3DBRule_PIN_UHChanged : AbstractPinRule<PinTriggerMode2>
    {
        public NY3DBRule_PIN_UHChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            var option = Project.Option as NY3Option;
            // If the pin is not in the project, nothing runs, not even the toggle rule.
            if (!OptionFactory.TryGetPin<NY3Pin>(Project.Pins, Pin, out var pin))
                return;

            NY3DBRule.OPTION_ToggleOnOffRule(Project);
            // The as-cast yields null for an option that is not NY3. In that case only the pin
            // rules are skipped.
            if (option != null)
            {
                NY3DBRule.PIN_TriggerModeRule_RI(pin, option);
                NY3DBRule.PIN_TriggerMode_2ndRule_RI(pin, option);
            }
        }
    }
}
