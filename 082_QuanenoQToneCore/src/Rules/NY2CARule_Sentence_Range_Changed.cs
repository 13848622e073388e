using Quaneno.Bin.Core.Options;

namespace Quaneno.QTone.Core.Rules
{
    /// <summary>
    /// Rule run when a sentence range changes; only changes to OK or YES trigger any work.
    /// </summary>
    internal class NY2CARule_Sentence_Range_Changed : AbstractPinRule<int>
    {
        /// <summary>
        /// Pin value 45 is the common matrix line shared with the other sentence rules.
        /// </summary>
        private const PinType MatrixCommonPin = (PinType)45;

        public NY2CARule_Sentence_Range_Changed(QToneProject project) : base(project) { }

        public override void Excuse()
        {
            // Ranges on other pins change nothing here, because only the OK and YES ranges feed
            // the other pins' sentence types and ranges.
            if (Pin == PinType.OK || Pin == PinType.YES)
            {
                // OK and YES ranges are reset first so the later resets work from their updated
                // values.
                NY2CARule.ResetRangeList_OKY(this.Project, PinType.OK, StepTableType.OK, this.IsMode2);
                NY2CARule.ResetRangeList_OKY(this.Project, PinType.YES, StepTableType.YES, this.IsMode2);
                // Numbers 5 down to 2 for P0 to P3 must match the same numbers passed to
                // ResetRangeList below.
                NY2CARule.ResetSentenceType(this.Project, PinType.P0, 5, this.IsMode2);
                NY2CARule.ResetSentenceType(this.Project, PinType.P1, 4, this.IsMode2);
                NY2CARule.ResetSentenceType(this.Project, PinType.P2, 3, this.IsMode2);
                NY2CARule.ResetSentenceType(this.Project, PinType.P3, 2, this.IsMode2);
                NY2CARule.ResetSentenceType_POP(this.Project, this.IsMode2);
                NY2CARule.ResetSentenceType_JUMP(this.Project, this.IsMode2);
                NY2CARule.ResetRangeList(this.Project, PinType.P0, 5, this.IsMode2);
                NY2CARule.ResetRangeList(this.Project, PinType.P1, 4, this.IsMode2);
                NY2CARule.ResetRangeList(this.Project, PinType.P2, 3, this.IsMode2);
                NY2CARule.ResetRangeList(this.Project, PinType.P3, 2, this.IsMode2);
                NY2CARule.ResetRangeList_POP(this.Project, this.IsMode2);
                NY2CARule.ResetRangeList_JUMP(this.Project, this.IsMode2);
                // Matrix pairs take numbers 5 to 14 and match one to one with the
                // MatrixResetRangeList calls that follow.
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
                // Range lists are reset after all sentence types, in the same pair order as above.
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
}
