/*
 * Runs the OKY step-table rule, then resets sentence types and range lists for the single pins,
 * POP, JUMP, the OKY pins and ten matrix pin pairs, each call given IsMode2. The work does not
 * depend on which pin changed or on its new StepTableType.
 */
using Quaneno.Bin.Core.Options;
namespace Quaneno.QTone.Core.Rules
{
    internal class NY2CARule_Sentence_Type_Changed : AbstractPinRule<StepTableType>
    {
        /// <summary>
        /// PinType cast from 45, used only as the second pin of matrix entries 13 and 14, paired
        /// with C and B.
        /// </summary>
        private const PinType MatrixCommonPin = (PinType)45;

        public NY2CARule_Sentence_Type_Changed(QToneProject project) : base(project) { }

        public override void Excuse()
        {
            // Runs before every reset below, so those resets see the project as this step-table
            // rule leaves it.
            NY2CARule.OKYStepTableRule(Project);

            // B, C, D and E pair with 5, 4, 3 and 2. The same pairing is repeated in the range
            // calls below, with POP and JUMP after each group.
            NY2CARule.ResetSentenceType(Project, PinType.B, 5, this.IsMode2);
            NY2CARule.ResetSentenceType(Project, PinType.C, 4, this.IsMode2);
            NY2CARule.ResetSentenceType(Project, PinType.D, 3, this.IsMode2);
            NY2CARule.ResetSentenceType(Project, PinType.E, 2, this.IsMode2);
            NY2CARule.ResetSentenceType_POP(Project, this.IsMode2);
            NY2CARule.ResetSentenceType_JUMP(Project, this.IsMode2);
            // A is reset against OKY1 and F against OKY2, between the single-pin type and range
            // groups.
            NY2CARule.ResetRangeList_OKY(Project, PinType.A, StepTableType.OKY1, this.IsMode2);
            NY2CARule.ResetRangeList_OKY(Project, PinType.F, StepTableType.OKY2, this.IsMode2);
            NY2CARule.ResetRangeList(Project, PinType.B, 5, this.IsMode2);
            NY2CARule.ResetRangeList(Project, PinType.C, 4, this.IsMode2);
            NY2CARule.ResetRangeList(Project, PinType.D, 3, this.IsMode2);
            NY2CARule.ResetRangeList(Project, PinType.E, 2, this.IsMode2);
            NY2CARule.ResetRangeList_POP(Project, this.IsMode2);
            NY2CARule.ResetRangeList_JUMP(Project, this.IsMode2);
            // E-partnered pairs get 5 to 8 and D-partnered pairs get 9 to 12, each in the order C,
            // B, F, A. For example, C with D is 9.
            NY2CARule.MatrixResetSentenceType(Project, PinType.C, PinType.E, 5, this.IsMode2);
            NY2CARule.MatrixResetSentenceType(Project, PinType.B, PinType.E, 6, this.IsMode2);
            NY2CARule.MatrixResetSentenceType(Project, PinType.F, PinType.E, 7, this.IsMode2);
            NY2CARule.MatrixResetSentenceType(Project, PinType.A, PinType.E, 8, this.IsMode2);
            NY2CARule.MatrixResetSentenceType(Project, PinType.C, PinType.D, 9, this.IsMode2);
            NY2CARule.MatrixResetSentenceType(Project, PinType.B, PinType.D, 10, this.IsMode2);
            NY2CARule.MatrixResetSentenceType(Project, PinType.F, PinType.D, 11, this.IsMode2);
            NY2CARule.MatrixResetSentenceType(Project, PinType.A, PinType.D, 12, this.IsMode2);
            NY2CARule.MatrixResetSentenceType(Project, PinType.C, MatrixCommonPin, 13, this.IsMode2);
            NY2CARule.MatrixResetSentenceType(Project, PinType.B, MatrixCommonPin, 14, this.IsMode2);
            // Same pairs and numbers as the type resets above, run only after all of them.
            NY2CARule.MatrixResetRangeList(Project, PinType.C, PinType.E, 5, this.IsMode2);
            NY2CARule.MatrixResetRangeList(Project, PinType.B, PinType.E, 6, this.IsMode2);
            NY2CARule.MatrixResetRangeList(Project, PinType.F, PinType.E, 7, this.IsMode2);
            NY2CARule.MatrixResetRangeList(Project, PinType.A, PinType.E, 8, this.IsMode2);
            NY2CARule.MatrixResetRangeList(Project, PinType.C, PinType.D, 9, this.IsMode2);
            NY2CARule.MatrixResetRangeList(Project, PinType.B, PinType.D, 10, this.IsMode2);
            NY2CARule.MatrixResetRangeList(Project, PinType.F, PinType.D, 11, this.IsMode2);
            NY2CARule.MatrixResetRangeList(Project, PinType.A, PinType.D, 12, this.IsMode2);
            NY2CARule.MatrixResetRangeList(Project, PinType.C, MatrixCommonPin, 13, this.IsMode2);
            NY2CARule.MatrixResetRangeList(Project, PinType.B, MatrixCommonPin, 14, this.IsMode2);
        }
    }
}
