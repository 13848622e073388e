/*
 * Runs after the sentence number in the first sentence table changes. It re-checks the OKY step
 * table, the POP range and the input ranges for pins P2 to P4. It then resets the OKY1, IO1 to
 * IO3, OKY2 and POP range lists with the false flag and recalculates the total ROM size.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    /// <summary>
    /// 变更句子。
    ///     <see cref="Value"/> 句子的序号。
    /// </summary>
    class NY3DBRule_SentenceChange : AbstractRule<int>
    {
        public NY3DBRule_SentenceChange(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            NY3DBRule.OKYStepTableRule(Project);
            NY3DBRule.SENTENCE_POP_RangeRule(Project);
            NY3DBRule.SENTENCE_PIN_RangeRule(PinType.P2_IN1, Project);
            NY3DBRule.SENTENCE_PIN_RangeRule(PinType.P3_IN2, Project);
            NY3DBRule.SENTENCE_PIN_RangeRule(PinType.P4_IN3, Project);
            // False here, and true in the second-table variant, is the only difference between the
            // two sentence-change rules.
            NY3DBRule.ResetRangeList_OKY1(Project, false);
            NY3DBRule.ResetRangeList_IO1(Project, false);
            NY3DBRule.ResetRangeList_IO2(Project, false);
            NY3DBRule.ResetRangeList_IO3(Project, false);
            NY3DBRule.ResetRangeList_OKY2(Project, false);
            NY3DBRule.ResetRangeList_POP(Project, false);
            // ROM size is recalculated last, after every range list has been reset.
            Project.CaculateTotalRomSize();
        }
    }
}
