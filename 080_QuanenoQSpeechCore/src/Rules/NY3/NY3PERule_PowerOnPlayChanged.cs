/*
 * When power-on play changes, re-derives the LVR, power-on loop and POP interrupt options, then
 * applies the POP sentence range, sentence and OKY step table rules and recomputes total ROM size.
 */
namespace Quaneno.QSpeech.Core.Rules.NY3
{
    using Quaneno.Bin.Core.Options;

    internal class NY3PERule_PowerOnPlayChanged : AbstractRule<SwitchType>
    {
        public NY3PERule_PowerOnPlayChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            var option = (NY3Option)this.Project.Option;
            NY3PERule.OPTION_LVRRule(option);
            NY3PERule.OPTION_PowerOnLoopRule(option);
            NY3PERule.OPTION_POPInterruptRule(option);
            NY3PERule.SENTENCE_POP_RangeRule(this.Project);
            NY3PERule.SentenceRule(this.Project);
            NY3PERule.OKYStepTableRule(this.Project);
            this.Project.CaculateTotalRomSize();
        }
    }
}
