/*
 * When power-on play changes, re-runs the LVR, power-on loop and POP interrupt option rules, then
 * the POP sentence range rule and finally the general sentence rule, in that order.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    /// <summary>
    /// POP(上電即放)改變法規
    /// </summary>
    internal class NY3CBRule_PowerOnPlayChanged : AbstractRule<SwitchType>
    {
        public NY3CBRule_PowerOnPlayChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            NY3Option option = (NY3Option)Project.Option;

            NY3CBRule.OPTION_LVRRule(option);
            NY3CBRule.OPTION_PowerOnLoopRule(option);
            NY3CBRule.OPTION_POPInterruptRule(option);
            NY3CBRule.SENTENCE_POP_RangeRule(Project);
            NY3CBRule.SentenceRule(Project);
        }
    }
}
