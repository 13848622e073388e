/*
 * Calls the NY2CARule reset helpers for sentence types and range lists across the whole project,
 * in a fixed order, passing IsMode2 to every call. The changed pin is not consulted, so any change
 * here resets every single-pin, OKY and matrix entry. Single pins B, C, D and E pair with 5, 4, 3
 * and 2. A and F are tied to the OKY1 and OKY2 step tables. Ten matrix pin pairs carry the numbers
 * 5 through 14.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QTone.Core.Rules
{
    internal class NY2CARule_Sentence_Changed : AbstractPinRule<int>
    {
        /// <summary>
        /// PinType cast from 45, used only as the second pin of matrix entries 13 and 14, paired
        /// with C and B.
        /// </summary>
        private const PinType MatrixCommonPin = (PinType)45;

        public NY2CARule_Sentence_Changed(QToneProject project) : base(project) { }

        public override void Excuse()
        {
            // Single-pin type resets run before any range reset. The range calls below repeat the
            // same pairing of B, C, D, E with 5, 4, 3, 2, and POP and JUMP follow each group.
            NY2CARule.ResetSentenceType(this.Project, PinType.B, 5, this.IsMode2);
            NY2CARule.ResetSentenceType(this.Project, PinType.C, 4, this.IsMode2);
            NY2CARule.ResetSentenceType(this.Project, PinType.D, 3, this.IsMode2);
            NY2CARule.ResetSentenceType(this.Project, PinType.E, 2, this.IsMode2);
            NY2CARule.ResetSentenceType_POP(this.Project, this.IsMode2);
            NY2CARule.ResetSentenceType_JUMP(this.Project, this.IsMode2);
            // The OKY range lists sit between the single-pin type resets and the single-pin range
            // resets. A goes with OKY1 and F with OKY2.
            NY2CARule.ResetRangeList_OKY(this.Project, PinType.A, StepTableType.OKY1, this.IsMode2);
            NY2CARule.ResetRangeList_OKY(this.Project, PinType.F, StepTableType.OKY2, this.IsMode2);
            NY2CARule.ResetRangeList(this.Project, PinType.B, 5, this.IsMode2);
            NY2CARule.ResetRangeList(this.Project, PinType.C, 4, this.IsMode2);
            NY2CARule.ResetRangeList(this.Project, PinType.D, 3, this.IsMode2);
            NY2CARule.ResetRangeList(this.Project, PinType.E, 2, this.IsMode2);
            NY2CARule.ResetRangeList_POP(this.Project, this.IsMode2);
            NY2CARule.ResetRangeList_JUMP(this.Project, this.IsMode2);
            // Matrix numbers follow a grid. Pairs with E get 5 to 8 and pairs with D get 9 to 12,
            // each group in the order C, B, F, A; so F with D is 11. MatrixCommonPin then takes C
            // as 13 and B as 14.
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
            // Matrix range lists reuse exactly the same pin pairs and numbers as the type resets
            // above, and run only after all of those type resets.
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
