/*
 * Reacts to a power-on play change. It re-derives the power-on loop, the POP interrupt and its 2nd
 * variant, and the LVR options, then checks the POP sentence range. After that it revalidates both
 * sentence rule sets and the step table, and finally recomputes the total ROM size.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3DBRule_PowerOnPlayChanged : AbstractRule<SwitchType>
    {
        public NY3DBRule_PowerOnPlayChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {

            var option = (NY3Option)Project.Option;

            NY3DBRule.OPTION_PowerOnLoopRule(option);
            NY3DBRule.OPTION_POPInterruptRule(option);
            NY3DBRule.OPTION_POPInterrupt_2ndRule(option);
            NY3DBRule.OPTION_LVRRule(option);
            NY3DBRule.SENTENCE_POP_RangeRule(Project);
            NY3DBRule.SentenceRule(Project);
            NY3DBRule.Sentence2ndRule(Project);
            NY3DBRule.OKYStepTableRule(Project);
            Project.CaculateTotalRomSize();

        }
    }
}
