/*
 * When power-on play switches, this rule reapplies the power-on loop, POP interrupt and LVR
 * options. It then applies the POP sentence range before the general sentence rule, the step table
 * and the total ROM size.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3PDRule_PowerOnPlayChanged : AbstractRule<SwitchType>
    {
        public NY3PDRule_PowerOnPlayChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            var option = (NY3Option)Project.Option;

            NY3PDRule.OPTION_PowerOnLoopRule(option);
            NY3PDRule.OPTION_POPInterruptRule(option);
            NY3PDRule.OPTION_LVRRule(option);


            NY3PDRule.SENTENCE_POP_RangeRule(Project);
            NY3PDRule.SentenceRule(Project);
            NY3PDRule.OKYStepTableRule(Project);
            Project.CaculateTotalRomSize();
        }
    }
}
