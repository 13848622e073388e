/*
 * When the LVR switch changes, re-runs the LVR voltage rule; the project's option must be an
 * NY3Option for the cast to succeed.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    /// <summary>
    /// LVR改變法規
    /// </summary>
    internal class NY3CBRule_LVRChanged : AbstractRule<SwitchType>
    {
        public NY3CBRule_LVRChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            NY3CBRule.OPTION_LVRVoltageRule((NY3Option)Project.Option);
        }
    }
}
