/*
 * After a sentence range change, all four range lists (IO1, IO2, POP, JUMP) are reset, but only
 * when Pin holds the zero value of PinType. A pin-specific change resets nothing here.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QTone.Core.Rules
{
    internal class NY2BARule_Sentence_Range_Changed : NY2BARule_Sentence_Changed
    {
        public NY2BARule_Sentence_Range_Changed(QToneProject project) : base(project)
        {

        }
        public override void Excuse()
        {
            if (Pin == default(PinType))
            {
                this.ResetRangeList_IO1();
                this.ResetRangeList_IO2();
                this.ResetRangeList_POP();
                this.ResetRangeList_JUMP();
            }
        }
    }
}
