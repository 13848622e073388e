/*
 * Rebuilds the lists of selectable sentence indices for the OKY, IO1 and IO2 pins and for the POP
 * sentence, from the non-group sentence table. Each ResetRangeList_ method takes the current
 * sentence count and the table's MaxSentenceCount, and works out a pivot index from the OneWire
 * switch. The shared static ResetRangeList then either fills the list with every valid index or
 * reduces it to the single pivot index. It also moves the range's Value when the old Value is no
 * longer in the list.
 */
using Quaneno.Bin.Core.Options;
using System;
using System.Linq;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    #region NY3CBRule_SentenceChange
    internal class NY3CBRule_SentenceChange : AbstractRule<Int32>
    {
        public NY3CBRule_SentenceChange(QSpeechProject project) : base(project)
        {
        }
        public override void Excuse()
        {
            this.ResetRangeList_OKY();
            this.ResetRangeList_IO1();
            this.ResetRangeList_IO2();
            this.ResetRangeList_POP();
        }

        private void ResetRangeList_OKY()
        {
            NY3Pin pin_oky = this.Project.Pins[PinType.OKY] as NY3Pin;

            if (pin_oky == null)
            {
                return;
            }

            // OKY passes MaxSentenceCount as the pivot, but ResetRangeList always takes its
            // full-list branch for OKY, so that pivot is never used.
            RuleOption_SentenceRange<Int32> range = pin_oky.Range;
            Int32 index = this.Project.Sentences[StepTableType.NonGroup].SentenceCollection.Count;
            Int32 count = this.Project.Sentences[StepTableType.NonGroup].MaxSentenceCount;

            NY3CBRule_SentenceChange.ResetRangeList(PinType.OKY, range, count, index, count);
        }

        private void ResetRangeList_IO1()
        {
            NY3Option option = this.Project.Option as NY3Option;
            NY3Pin pin = this.Project.Pins[PinType.IO1] as NY3Pin;

            if (pin == null)
            {
                return;
            }

            if (option == null)
            {
                return;
            }

            RuleOption_SentenceRange<Int32> range = pin.Range;
            Int32 index = this.Project.Sentences[StepTableType.NonGroup].SentenceCollection.Count;
            // With OneWire off the pivot is -1, which sends ResetRangeList to its single-index
            // branch and leaves IO1 with an empty list. With OneWire on the pivot is max-3; for
            // example, max 16 and count 10 give pivot 13, and 10 < 14 means the full list 0..9.
            Int32 pivot = option.OneWire.Value == SwitchType.Off ? -1 : this.Project.Sentences[StepTableType.NonGroup].MaxSentenceCount - 3;

            NY3CBRule_SentenceChange.ResetRangeList(PinType.IO1, range, pivot, index, this.Project.Sentences[StepTableType.NonGroup].MaxSentenceCount);
        }

        private void ResetRangeList_IO2()
        {
            NY3Option option = this.Project.Option as NY3Option;
            NY3Pin pin = this.Project.Pins[PinType.IO2] as NY3Pin;

            if (pin == null)
            {
                return;
            }
            if (option == null)
            {
                return;
            }

            RuleOption_SentenceRange<Int32> range = pin.Range;
            Int32 index = this.Project.Sentences[StepTableType.NonGroup].SentenceCollection.Count;
            // With OneWire off the pivot equals the count, so count < count+1 always holds and IO2
            // gets the full list. With OneWire on the pivot is max-2.
            Int32 pivot = option.OneWire.Value == SwitchType.Off ? index : this.Project.Sentences[StepTableType.NonGroup].MaxSentenceCount - 2;

            NY3CBRule_SentenceChange.ResetRangeList(PinType.IO2, range, pivot, index, this.Project.Sentences[StepTableType.NonGroup].MaxSentenceCount);

        }

        private void ResetRangeList_POP()
        {
            NY3Option option = this.Project.Option as NY3Option;

            if (option == null)
            {
                return;
            }

            RuleOption_SentenceRange<Int32> range = this.Project.Sentences.POPSentence;
            Int32 index = this.Project.Sentences[StepTableType.NonGroup].SentenceCollection.Count;
            // Same pattern as IO2, but with OneWire on the pivot is max-1, the last index.
            Int32 pivot = option.OneWire.Value == SwitchType.Off ? index : this.Project.Sentences[StepTableType.NonGroup].MaxSentenceCount - 1;

            NY3CBRule_SentenceChange.ResetRangeList(PinType.POP, range, pivot, index, this.Project.Sentences[StepTableType.NonGroup].MaxSentenceCount);
        }

        /// <summary>
        /// The parameter index is the pivot and sentenceCount is the current number of sentences,
        /// so callers pass them in a different order than their own local names suggest.
        /// </summary>
        private static void ResetRangeList(PinType pinType, RuleOption_SentenceRange<Int32> range, Int32 index, Int32 sentenceCount, Int32 maxSentenceCount)
        {
            // Full-list branch, taken for OKY or while the sentence count has not reached past the
            // pivot.
            if (sentenceCount < (index + 1) || pinType == PinType.OKY)
            {
                // Adds each missing index from 0 to min(maxSentenceCount, sentenceCount)-1, and
                // the loop below removes the rest, so the list ends up holding exactly that range.
                for (Int32 i = 0; i < maxSentenceCount && i < sentenceCount; i++)
                {
                    if (!range.SentenceList.Contains(i))
                    {
                        range.SentenceList.Add(i);
                    }
                }

                for (Int32 i = range.SentenceList.Count - 1; i >= 0; i--)
                {
                    if (range.SentenceList[i] >= maxSentenceCount || range.SentenceList[i] >= sentenceCount)
                    {
                        range.SentenceList.RemoveAt(i);
                    }
                }

                // If Value has dropped out of the list, an enabled range is cleared to -1 and a
                // disabled one moves to Count-1. For example, count 5 and Value 7 give 4; count 0
                // gives -1 either way.
                if (!range.SentenceList.Contains(range.Value))
                {
                    if (range.Enabled)
                    {
                        range.Value = -1;
                    }
                    else
                    {
                        range.Value = range.SentenceList.Count - 1;
                    }
                }
            }
            else
            {
                // Single-index branch: the list ends up holding only the pivot, or nothing at all
                // when the pivot is negative.
                if (!range.SentenceList.Contains(index))
                {
                    if (index >= 0)
                    {
                        range.SentenceList.Add(index);
                    }
                }

                for (Int32 i = range.SentenceList.Count - 1; i >= 0; i--)
                {
                    if (range.SentenceList[i] != index)
                    {
                        range.SentenceList.RemoveAt(i);
                    }
                }

                // Only a disabled range has its Value forced to the pivot; an enabled range keeps
                // its Value even if that value is not in the list.
                if (!range.Enabled)
                {
                    range.Value = index;
                }
            }
        }
    }
    #endregion
}
