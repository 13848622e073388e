/*
 * A change of a pin's RI trigger mode only re-runs the project's toggle on/off option rule.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3DBRule_PIN_RIChanged : AbstractRule<PinTriggerMode3>
    {
        public NY3DBRule_PIN_RIChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            NY3DBRule.OPTION_ToggleOnOffRule(Project);
        }
    }
}
