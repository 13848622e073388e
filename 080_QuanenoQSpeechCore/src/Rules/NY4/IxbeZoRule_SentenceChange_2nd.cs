/*
 * Does the same for the second page. It resets each pin's Range_2nd and the second-page POP range
 * against Sentences_Page2 counts. It then runs the same POP range, per-pin sentence range and OKY
 * step table rules as the first-page change.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    class IxbeZoRule_SentenceChange_2nd : AbstractRule<int>
    {
        public IxbeZoRule_SentenceChange_2nd(QSpeechProject project)
            : base(project)
        { }

        public override void Excuse()
        {
            ResetRangeList_PIN();
            ResetRangeList_POP();

            IxbeZoRule.POPRangeRule(Project);

            foreach (var pair in OptionFactory.GetPins<NY4Pin>(Project.Pins))
            {
                IxbeZoRule.SentenceRangeRule(pair.Value, Project);
            }

            IxbeZoRule.OKYStepTableRule(Project);
        }

        private void ResetRangeList_PIN()
        {
            // Every pin's second-page range is reset, including pins that are not NY4Pin, before
            // the range rules run in Excuse.
            foreach (var pair in Project.Pins)
            {
                var range = pair.Value.Range_2nd;
                var maxSentenceCount = Project.Sentences_Page2[range.SentenceType.Value].MaxSentenceCount;
                var sentenceCount = Project.Sentences_Page2[range.SentenceType.Value].SentenceCollection.Count;

                IxbeZoRule.ResetRangeList(range, maxSentenceCount, sentenceCount);
            }
        }

        protected void ResetRangeList_POP()
        {
            var popRange = Project.Sentences_Page2.POPSentence;
            // Count and maximum are read for the sentence type that the second-page POP range
            // currently selects.
            var sentenceCount = Project.Sentences_Page2[popRange.SentenceType.Value].SentenceCollection.Count;
            var maxSentenceCount = Project.Sentences_Page2[popRange.SentenceType.Value].MaxSentenceCount;

            IxbeZoRule.ResetRangeList(popRange, maxSentenceCount, sentenceCount);
        }
    }
}
