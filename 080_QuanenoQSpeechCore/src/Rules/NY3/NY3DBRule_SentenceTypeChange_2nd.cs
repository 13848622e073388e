/*
 * Runs after the type of a sentence in the second table changes. It re-checks the OKY step table,
 * the POP range and the input ranges for pins P2 to P4. It then resets the IO1 to IO3 and POP
 * range lists with the true flag and recalculates ROM size.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    /// <summary>
    /// 变更句子。
    ///     <see cref="Value"/> 句子的类型。
    /// </summary>
    class NY3DBRule_SentenceTypeChange_2nd : AbstractRule<StepTableType>
    {
        public NY3DBRule_SentenceTypeChange_2nd(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            NY3DBRule.OKYStepTableRule(Project);
            NY3DBRule.SENTENCE_POP_RangeRule(Project);
            NY3DBRule.SENTENCE_PIN_RangeRule(PinType.P2_IN1, Project);
            NY3DBRule.SENTENCE_PIN_RangeRule(PinType.P3_IN2, Project);
            NY3DBRule.SENTENCE_PIN_RangeRule(PinType.P4_IN3, Project);

            // The true flag marks these resets as second-table ones. OKY1 and OKY2 are left
            // untouched, as in the first-table type-change rule.
            NY3DBRule.ResetRangeList_IO1(Project, true);
            NY3DBRule.ResetRangeList_IO2(Project, true);
            NY3DBRule.ResetRangeList_IO3(Project, true);
            NY3DBRule.ResetRangeList_POP(Project, true);
            Project.CaculateTotalRomSize();

        }
    }
}
