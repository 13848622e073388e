/*
 * When loop end changes, re-runs the loop on/off rule against the project's NY3 option.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    class NY3LARule_LoopEndChanged : AbstractRule<SwitchType>
    {
        public NY3LARule_LoopEndChanged(QSpeechProject project)
            : base(project) { }

        public override void Excuse()
        {
            NY3LARule.OPTION_LoopOnOffRule((NY3Option)this.Project.Option);
        }
    }
}
