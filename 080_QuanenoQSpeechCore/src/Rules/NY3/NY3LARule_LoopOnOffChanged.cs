/*
 * When loop on/off changes, re-runs the loop-end rule against the project's NY3 option.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    class NY3LARule_LoopOnOffChanged : AbstractRule<SwitchType>
    {
        public NY3LARule_LoopOnOffChanged(QSpeechProject project)
            : base(project) { }

        public override void Excuse()
        {
            NY3LARule.OPTION_LoopEndRule((NY3Option)this.Project.Option);
        }
    }
}
