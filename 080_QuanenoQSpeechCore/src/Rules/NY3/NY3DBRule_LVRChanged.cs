/*
 * A change of the LVR switch only re-derives the LVR voltage option on the project's NY3 option.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3DBRule_LVRChanged : AbstractRule<SwitchType>
    {
        public NY3DBRule_LVRChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            NY3DBRule.OPTION_LVRVoltageRule((NY3Option)Project.Option);
        }
    }
}
