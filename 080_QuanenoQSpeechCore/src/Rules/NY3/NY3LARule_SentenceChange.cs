/*
 * Recomputes the sentence ranges of SW0, ROM2, ROM3 and the POP sentence after the number of
 * main-table sentences changes. Each range has a reserved index derived from MaxSentenceCount. SW0
 * uses Max, ROM2 uses Max−3, ROM3 uses Max−2 and POP uses Max−1. ResetRangeList either widens a
 * range to every existing sentence or narrows it to that one index. Pins that are absent or not
 * NY3Pin are skipped.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Collection;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    /// <summary>
    /// 句子數目修改事件
    /// </summary>
    class NY3LARule_SentenceChange : AbstractRule<int>
    {
        public NY3LARule_SentenceChange(QSpeechProject project)
            : base(project) { }

        public override void Excuse()
        {            
            this.ResetRangeList_OKY();
            this.ResetRangeList_IO3();
            this.ResetRangeList_IO4();
            this.ResetRangeList_POP();            
        }

        /// <summary>
        /// SW0's reserved index is MaxSentenceCount itself, so its range covers every sentence
        /// unless the count exceeds MaxSentenceCount.
        /// </summary>
        void ResetRangeList_OKY()
        {
            var pin = this.Project.Pins[PinType.SW0] as NY3Pin;
            if (pin != null)
            {
                var orgRange = pin.Range;
                var sentenceCount = this.Project.Sentences[StepTableType.Main].SentenceCollection.Count;                
                this.ResetRangeList(orgRange, this.Project.Sentences[StepTableType.Main].MaxSentenceCount, sentenceCount);
            }
        }

        void ResetRangeList_IO3()
        {
            var pin = this.Project.Pins[PinType.ROM2] as NY3Pin;
            if (pin != null)
            {
                var orgRange = pin.Range;                
                var sentenceCount = this.Project.Sentences[StepTableType.Main].SentenceCollection.Count;
                var index = this.Project.Sentences[StepTableType.Main].MaxSentenceCount - 3;
                this.ResetRangeList(orgRange, index, sentenceCount);
            }
        }

        void ResetRangeList_IO4()
        {
            var pin = this.Project.Pins[PinType.ROM3] as NY3Pin;
            if (pin != null)
            {
                var orgRange = pin.Range;                
                var sentenceCount = this.Project.Sentences[StepTableType.Main].SentenceCollection.Count;
                var index = this.Project.Sentences[StepTableType.Main].MaxSentenceCount - 2;
                this.ResetRangeList(orgRange, index, sentenceCount);
            }
        }

        void ResetRangeList_POP()
        {
            var orgRange = this.Project.Sentences.POPSentence;
            var sentenceCount = this.Project.Sentences[StepTableType.Main].SentenceCollection.Count;
            var index = this.Project.Sentences[StepTableType.Main].MaxSentenceCount - 1;            
            this.ResetRangeList(orgRange, index, sentenceCount);
        }

        /// <summary>
        /// If the reserved index does not exist yet (count ≤ index), the range becomes all
        /// sentences 0..count−1; otherwise it becomes only the index. For example, with Max 8, ROM2
        /// has index 5: with 4 sentences its list becomes {0,1,2,3}, and with 6 it becomes {5}.
        /// </summary>
        void ResetRangeList(RuleOption_SentenceRange<int> range, int index, int sentenceCount)
        {
            if (sentenceCount < index + 1)
            {
                for (int i = 0; i < sentenceCount; i++)
                {
                    if (!range.SentenceList.Contains(i))
                    {
                        range.SentenceList.Add(i);
                    }
                }
                // Removal walks backwards, so RemoveAt does not shift entries that are still to be
                // checked.
                for (int i = range.SentenceList.Count - 1; i >= 0; i--)
                {
                    if (range.SentenceList[i] >= sentenceCount)
                    {
                        range.SentenceList.RemoveAt(i);
                    }
                }
            }
            else
            {
                if (!range.SentenceList.Contains(index))
                {
                    range.SentenceList.Add(index);
                }
                for (int i = range.SentenceList.Count - 1; i >= 0; i--)
                {
                    if (range.SentenceList[i] != index)
                    {
                        range.SentenceList.RemoveAt(i);
                    }
                }
            }
        }
    }
}
