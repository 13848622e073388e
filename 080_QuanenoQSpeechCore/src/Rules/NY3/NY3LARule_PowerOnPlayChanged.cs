/*
 * When power-on play changes, re-runs the power-on-loop rule, POP-interrupt rule, POP sentence
 * rule and combined POP/POL/interrupt rule in that order. The project sentence rule runs last.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    class NY3LARule_PowerOnPlayChanged : AbstractRule<SwitchType>
    {
        public NY3LARule_PowerOnPlayChanged(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            NY3LARule.OPTION_PowerOnLoopRule((NY3Option)this.Project.Option);
            NY3LARule.OPTION_POPInterruptRule((NY3Option)this.Project.Option);
            NY3LARule.OPTION_POPSentenRule(this.Project);
            NY3LARule.OPTION_POP_POL_POPInterruptRule(this.Project);
            NY3LARule.SentenceRule(this.Project);
        }
    }
}
