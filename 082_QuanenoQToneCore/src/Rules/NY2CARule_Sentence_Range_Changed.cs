/*
 * Responds to a range change only when the changed Pin is A or F; for any other pin the method
 * does nothing. When it fires, it resets the OKY range lists for A and F first. It then calls the
 * same single-pin and matrix sentence-type and range resets as the other sentence rules, each
 * given IsMode2.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QTone.Core.Rules
{
    internal class NY2CARule_Sentence_Range_Changed : AbstractPinRule<int>
    {
        /// <summary>
        /// PinType cast from 45, used only as the second pin of matrix entries 13 and 14, paired
        /// with C and B.
        /// </summary>
        private const PinType MatrixCommonPin = (PinType)45;

        public NY2CARule_Sentence_Range_Changed(QToneProject project) : base(project) { }

        public override void Excuse()
        {
            // Only A and F, the two pins bound to the OKY step tables, trigger anything. A range
            // change on B through E leaves every list as it is.
            if (Pin == PinType.A || Pin == PinType.F)
            {
                // Here the OKY range lists are reset before any sentence type reset, whereas the
                // sentence-change and type-change rules reset the single-pin types first.
                NY2CARule.ResetRangeList_OKY(this.Project, PinType.A, StepTableType.OKY1, this.IsMode2);
                NY2CARule.ResetRangeList_OKY(this.Project, PinType.F, StepTableType.OKY2, this.IsMode2);
                // B, C, D and E pair with 5, 4, 3 and 2 for both the type and the range resets.
                // POP and JUMP follow each of the two groups.
                NY2CARule.ResetSentenceType(this.Project, PinType.B, 5, this.IsMode2);
                NY2CARule.ResetSentenceType(this.Project, PinType.C, 4, this.IsMode2);
                NY2CARule.ResetSentenceType(this.Project, PinType.D, 3, this.IsMode2);
                NY2CARule.ResetSentenceType(this.Project, PinType.E, 2, this.IsMode2);
                NY2CARule.ResetSentenceType_POP(this.Project, this.IsMode2);
                NY2CARule.ResetSentenceType_JUMP(this.Project, this.IsMode2);
                NY2CARule.ResetRangeList(this.Project, PinType.B, 5, this.IsMode2);
                NY2CARule.ResetRangeList(this.Project, PinType.C, 4, this.IsMode2);
                NY2CARule.ResetRangeList(this.Project, PinType.D, 3, this.IsMode2);
                NY2CARule.ResetRangeList(this.Project, PinType.E, 2, this.IsMode2);
                NY2CARule.ResetRangeList_POP(this.Project, this.IsMode2);
                NY2CARule.ResetRangeList_JUMP(this.Project, this.IsMode2);
                // Matrix numbers form a grid. E-partnered pairs take 5 to 8 and D-partnered pairs
                // take 9 to 12, each in the order C, B, F, A; for example A with E is 8 and B with
                // D is 10. C and B with MatrixCommonPin take 13 and 14.
                NY2CARule.MatrixResetSentenceType(this.Project, PinType.C, PinType.E, 5, this.IsMode2);
                NY2CARule.MatrixResetSentenceType(this.Project, PinType.B, PinType.E, 6, this.IsMode2);
                NY2CARule.MatrixResetSentenceType(this.Project, PinType.F, PinType.E, 7, this.IsMode2);
                NY2CARule.MatrixResetSentenceType(this.Project, PinType.A, PinType.E, 8, this.IsMode2);
                NY2CARule.MatrixResetSentenceType(this.Project, PinType.C, PinType.D, 9, this.IsMode2);
                NY2CARule.MatrixResetSentenceType(this.Project, PinType.B, PinType.D, 10, this.IsMode2);
                NY2CARule.MatrixResetSentenceType(this.Project, PinType.F, PinType.D, 11, this.IsMode2);
                NY2CARule.MatrixResetSentenceType(this.Project, PinType.A, PinType.D, 12, this.IsMode2);
                NY2CARule.MatrixResetSentenceType(this.Project, PinType.C, MatrixCommonPin, 13, this.IsMode2);
                NY2CARule.MatrixResetSentenceType(this.Project, PinType.B, MatrixCommonPin, 14, this.IsMode2);
                // Matrix ranges mirror the type calls above pair for pair and number for number,
                // so adding a matrix entry means adding it to both lists.
                NY2CARule.MatrixResetRangeList(this.Project, PinType.C, PinType.E, 5, this.IsMode2);
                NY2CARule.MatrixResetRangeList(this.Project, PinType.B, PinType.E, 6, this.IsMode2);
                NY2CARule.MatrixResetRangeList(this.Project, PinType.F, PinType.E, 7, this.IsMode2);
                NY2CARule.MatrixResetRangeList(this.Project, PinType.A, PinType.E, 8, this.IsMode2);
                NY2CARule.MatrixResetRangeList(this.Project, PinType.C, PinType.D, 9, this.IsMode2);
                NY2CARule.MatrixResetRangeList(this.Project, PinType.B, PinType.D, 10, this.IsMode2);
                NY2CARule.MatrixResetRangeList(this.Project, PinType.F, PinType.D, 11, this.IsMode2);
                NY2CARule.MatrixResetRangeList(this.Project, PinType.A, PinType.D, 12, this.IsMode2);
                NY2CARule.MatrixResetRangeList(this.Project, PinType.C, MatrixCommonPin, 13, this.IsMode2);
                NY2CARule.MatrixResetRangeList(this.Project, PinType.B, MatrixCommonPin, 14, this.IsMode2);
            }
        }
    }
}
