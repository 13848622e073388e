/*
 * When a sentence changes, this rule rebuilds the selectable sentence lists for five ranges: pin
 * P0 (OKY), pins P1 and P2, the POP sentence and the JUMP sentence. Each range has a reserved slot
 * counted from the Main table's MaxSentenceCount: P0 at the count itself, P1 at −3, P2 at −2, POP
 * at −1 and JUMP at −4. ResetRangeList uses P0's current value to decide whether a range may offer
 * every existing sentence or only its reserved slot.
 */
using Quaneno.Bin.Core.Options;
using System;
using System.Linq;

namespace Quaneno.QTone.Core.Rules
{
    /// <summary>
    /// 語音句變更處理規則
    /// </summary>
    internal class NY2BARule_Sentence_Changed : AbstractPinRule<Int32>
    {
        public NY2BARule_Sentence_Changed(QToneProject project) : base(project)
        { }

        public override void Excuse()
        {
            // OKY runs first because it may change P0's range value, which the four later calls
            // read as okyRange.
            this.ResetRangeList_OKY();
            this.ResetRangeList_IO1();
            this.ResetRangeList_IO2();
            this.ResetRangeList_POP();
            this.ResetRangeList_JUMP();
        }

        /// <summary>
        /// OKY 介面設定
        /// </summary>
        private void ResetRangeList_OKY()
        {
            var pin1 = this.Project.Pins[PinType.P0] as NY2Pin;

            if (pin1 != null)
            {
                var oky = pin1.Range;
                // byteCount holds the number of sentences in the Main step table.
                var byteCount = this.Project.Sentences[StepTableType.Main].SentenceCollection.Count;

                // For P0 the reserved index is MaxSentenceCount itself, and P0's range is also its
                // own okyRange.
                this.ResetRangeList(oky, this.Project.Sentences[StepTableType.Main].MaxSentenceCount, byteCount, pin1.Range);
            }
        }

        /// <summary>
        /// IO1 介面設定
        /// </summary>
        protected void ResetRangeList_IO1()
        {
            var pin2 = this.Project.Pins[PinType.P1] as NY2Pin;
            var pin1 = this.Project.Pins[PinType.P0] as NY2Pin;

            if (pin2 != null && pin1 != null)
            {
                var io1 = pin2.Range;
                var byteCount = this.Project.Sentences[StepTableType.Main].SentenceCollection.Count;

                // P1 reserves slot MaxSentenceCount - 3, and P0's range decides whether P1 is
                // limited to that slot.
                this.ResetRangeList(io1, this.Project.Sentences[StepTableType.Main].MaxSentenceCount - 3, byteCount, pin1.Range);
            }
        }

        /// <summary>
        /// IO2 介面設定
        /// </summary>
        protected void ResetRangeList_IO2()
        {
            var pin2 = this.Project.Pins[PinType.P2] as NY2Pin;
            var pin1 = this.Project.Pins[PinType.P0] as NY2Pin;

            if (pin2 != null && pin1 != null)
            {
                var io2 = pin2.Range;
                var byteCount = this.Project.Sentences[StepTableType.Main].SentenceCollection.Count;

                // P2 reserves slot MaxSentenceCount - 2.
                this.ResetRangeList(io2, this.Project.Sentences[StepTableType.Main].MaxSentenceCount - 2, byteCount, pin1.Range);
            }
        }

        /// <summary>
        /// POP 語句設定
        /// </summary>
        protected void ResetRangeList_POP()
        {
            var pin1 = this.Project.Pins[PinType.P0] as NY2Pin;

            if (pin1 != null)
            {
                var pop = this.Project.Sentences.POPSentence;
                var byteCount = this.Project.Sentences[StepTableType.Main].SentenceCollection.Count;

                // The POP sentence reserves slot MaxSentenceCount - 1.
                this.ResetRangeList(pop, this.Project.Sentences[StepTableType.Main].MaxSentenceCount - 1, byteCount, pin1.Range);
            }
        }

        /// <summary>
        /// JUMP 語句設定
        /// </summary>
        protected void ResetRangeList_JUMP()
        {
            var pin1 = this.Project.Pins[PinType.P0] as NY2Pin;

            if (pin1 != null)
            {
                var jump = this.Project.Sentences.JumpSentence;
                var byteCount = this.Project.Sentences[StepTableType.Main].SentenceCollection.Count;

                // The JUMP sentence reserves slot MaxSentenceCount - 4.
                this.ResetRangeList(jump, this.Project.Sentences[StepTableType.Main].MaxSentenceCount - 4, byteCount, pin1.Range);
            }
        }

        /// <summary>
        /// The range offers every sentence 0..sentenceCount-1 when the table holds fewer than index
        /// + 1 sentences, or when P0's value (taken as -1 if it is not in P0's own list) is below
        /// index; otherwise the range is locked to index alone. Example with MaxSentenceCount 10,
        /// so P1's index is 7: with 5 sentences, 5 &lt; 8, so P1 lists 0–4. With 10 sentences and a
        /// listed P0 value of 8, neither test holds, so P1 becomes [7].
        /// </summary>
        private void ResetRangeList(RuleOption_SentenceRange<int> range, int index, int sentenceCount, RuleOption_SentenceRange<int> okyRange)
        {
            if(sentenceCount < index + 1 || (okyRange.SentenceList.Contains(okyRange.Value) ? okyRange.Value : -1) < index)
            {
                // Each missing index below sentenceCount is appended after the existing entries,
                // so this step does not sort the list.
                for (int i = 0; i < sentenceCount; i++)
                    if (!range.SentenceList.Contains(i))
                        range.SentenceList.Add(i);

                // Walking backward keeps the positions valid while entries at or past
                // sentenceCount are removed.
                for (int i = range.SentenceList.Count - 1; i >= 0; i--)
                    if (range.SentenceList[i] >= sentenceCount)
                        range.SentenceList.RemoveAt(i);

                // A disabled range whose value is no longer listed falls back to Count - 1; an
                // empty list gives -1.
                if (!range.Enabled && !range.SentenceList.Contains(range.Value))
                    range.Value = range.SentenceList.Count - 1;
            }
            else
            {
                // Index is added first and every other entry is then removed, leaving index as the
                // only entry.
                if (!range.SentenceList.Contains(index))
                    range.SentenceList.Add(index);

                // A disabled range always takes the reserved index. An enabled range keeps its
                // value only if it is still listed, and otherwise gets -1 below.
                if (!range.Enabled)
                    range.Value = index;

                for (int i = range.SentenceList.Count - 1; i >= 0; i--)
                    if (range.SentenceList[i] != index)
                        range.SentenceList.RemoveAt(i);

                if (range.Enabled && !range.SentenceList.Contains(range.Value))
                    range.Value = -1;
            }
        }
    }
}
