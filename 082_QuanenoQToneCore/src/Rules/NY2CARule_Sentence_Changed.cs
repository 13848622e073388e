using Quaneno.Bin.Core.Options;

namespace Quaneno.QTone.Core.Rules
{
    /// <summary>
    /// Rule run when a sentence changes on any pin; it has no pin filter, unlike the range rule.
    /// </summary>
    internal class NY2CARule_Sentence_Changed : AbstractPinRule<int>
    {
        /// <summary>
        /// Pin value 45 is the common matrix line, the same as in the other sentence rules.
        /// </summary>
        private const PinType MatrixCommonPin = (PinType)45;

        public NY2CARule_Sentence_Changed(QToneProject project) : base(project) { }

        public override void Excuse()
        {
            // Sentence types are reset before range lists; this is the same sequence as the
            // type-changed rule but without the step table check.
            NY2CARule.ResetSentenceType(this.Project, PinType.P0, 5, this.IsMode2);
            NY2CARule.ResetSentenceType(this.Project, PinType.P1, 4, this.IsMode2);
            NY2CARule.ResetSentenceType(this.Project, PinType.P2, 3, this.IsMode2);
            NY2CARule.ResetSentenceType(this.Project, PinType.P3, 2, this.IsMode2);
            NY2CARule.ResetSentenceType_POP(this.Project, this.IsMode2);
            NY2CARule.ResetSentenceType_JUMP(this.Project, this.IsMode2);
            // OK and YES ranges sit between the sentence-type and range resets here, whereas the
            // range-changed rule resets them first.
            NY2CARule.ResetRangeList_OKY(this.Project, PinType.OK, StepTableType.OK, this.IsMode2);
            NY2CARule.ResetRangeList_OKY(this.Project, PinType.YES, StepTableType.YES, this.IsMode2);
            NY2CARule.ResetRangeList(this.Project, PinType.P0, 5, this.IsMode2);
            NY2CARule.ResetRangeList(this.Project, PinType.P1, 4, this.IsMode2);
            NY2CARule.ResetRangeList(this.Project, PinType.P2, 3, this.IsMode2);
            NY2CARule.ResetRangeList(this.Project, PinType.P3, 2, this.IsMode2);
            NY2CARule.ResetRangeList_POP(this.Project, this.IsMode2);
            NY2CARule.ResetRangeList_JUMP(this.Project, this.IsMode2);
            // Pair numbers 5 to 14 must stay in step with the matching MatrixResetRangeList calls
            // below.
            NY2CARule.MatrixResetSentenceType(this.Project, PinType.P1, PinType.P3, 5, this.IsMode2);
            NY2CARule.MatrixResetSentenceType(this.Project, PinType.P0, PinType.P3, 6, this.IsMode2);
            NY2CARule.MatrixResetSentenceType(this.Project, PinType.YES, PinType.P3, 7, this.IsMode2);
            NY2CARule.MatrixResetSentenceType(this.Project, PinType.OK, PinType.P3, 8, this.IsMode2);
            NY2CARule.MatrixResetSentenceType(this.Project, PinType.P1, PinType.P2, 9, this.IsMode2);
            NY2CARule.MatrixResetSentenceType(this.Project, PinType.P0, PinType.P2, 10, this.IsMode2);
            NY2CARule.MatrixResetSentenceType(this.Project, PinType.YES, PinType.P2, 11, this.IsMode2);
            NY2CARule.MatrixResetSentenceType(this.Project, PinType.OK, PinType.P2, 12, this.IsMode2);
            NY2CARule.MatrixResetSentenceType(this.Project, PinType.P1, MatrixCommonPin, 13, this.IsMode2);
            NY2CARule.MatrixResetSentenceType(this.Project, PinType.P0, MatrixCommonPin, 14, this.IsMode2);
            NY2CARule.MatrixResetRangeList(this.Project, PinType.P1, PinType.P3, 5, this.IsMode2);
            NY2CARule.MatrixResetRangeList(this.Project, PinType.P0, PinType.P3, 6, this.IsMode2);
            NY2CARule.MatrixResetRangeList(this.Project, PinType.YES, PinType.P3, 7, this.IsMode2);
            NY2CARule.MatrixResetRangeList(this.Project, PinType.OK, PinType.P3, 8, this.IsMode2);
            NY2CARule.MatrixResetRangeList(this.Project, PinType.P1, PinType.P2, 9, this.IsMode2);
            NY2CARule.MatrixResetRangeList(this.Project, PinType.P0, PinType.P2, 10, this.IsMode2);
            NY2CARule.MatrixResetRangeList(this.Project, PinType.YES, PinType.P2, 11, this.IsMode2);
            NY2CARule.MatrixResetRangeList(this.Project, PinType.OK, PinType.P2, 12, this.IsMode2);
            NY2CARule.MatrixResetRangeList(this.Project, PinType.P1, MatrixCommonPin, 13, this.IsMode2);
            NY2CARule.MatrixResetRangeList(this.Project, PinType.P0, MatrixCommonPin, 14, this.IsMode2);
        }
    }
}
