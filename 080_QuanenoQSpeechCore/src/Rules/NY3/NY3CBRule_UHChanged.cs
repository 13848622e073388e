/*
 * After a pin's UH trigger mode changes, re-runs the toggle on/off rule and then the RI
 * trigger-mode rule for that pin.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    /// <summary>
    /// UH改變法規
    /// </summary>
    internal class NY3CBRule_UHChanged : AbstractPinRule<PinTriggerMode2>
    {
        public NY3CBRule_UHChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            NY3Option option = Project.Option as NY3Option;
            // A missing pin or a non-NY3 option yields null; the RI rule is then skipped, while
            // the toggle rule still runs.
            NY3Pin pin = Project.Pins.ContainsKey(Pin) ? Project.Pins[Pin] as NY3Pin : null;

            NY3CBRule.OPTION_ToggleOnOffRule(Project);
            if (option != null && pin != null)
            {
                NY3CBRule.PIN_TriggerModeRule_RI(pin, option);
            }
        }
    }
}
