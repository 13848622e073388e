/*
 * A change to the RI trigger mode re-runs only the toggle on/off rule; the new mode value is not
 * read here.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    /// <summary>
    /// RI改變法規
    /// </summary>
    internal class NY3CBRule_RIChanged : AbstractRule<PinTriggerMode3>
    {
        public NY3CBRule_RIChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            NY3CBRule.OPTION_ToggleOnOffRule(Project);
        }
    }
}
