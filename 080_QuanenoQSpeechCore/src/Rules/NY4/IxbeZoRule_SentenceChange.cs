/*
 * After the first page's sentences change, it resets each pin's Range and the first-page POP range
 * against the current and maximum sentence counts of their sentence type. It then reapplies the
 * POP range rule, the sentence range rule for each NY4 pin and the OKY step table rule.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Rules.NY3;
using System;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    class IxbeZoRule_SentenceChange : AbstractRule<int>
    {
        public IxbeZoRule_SentenceChange(QSpeechProject project)
            : base(project)
        { }

        public override void Excuse()
        {
            // Range lists are reset before the range rules run, so the rules below work on lists
            // already reset against the new counts.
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
            // Every entry in Project.Pins is reset here, while only NY4Pin entries get
            // SentenceRangeRule in Excuse.
            foreach (var pair in Project.Pins)
            {
                var range = pair.Value.Range;
                var maxSentenceCount = Project.Sentences[range.SentenceType.Value].MaxSentenceCount;
                var sentenceCount = Project.Sentences[range.SentenceType.Value].SentenceCollection.Count;
                IxbeZoRule.ResetRangeList(range, maxSentenceCount, sentenceCount);
            }
        }

        protected void ResetRangeList_POP()
        {
            var popRange = Project.Sentences.POPSentence;
            // The counts come from whichever sentence type the POP range currently selects.
            var sentenceCount = Project.Sentences[popRange.SentenceType.Value].SentenceCollection.Count;
            var maxSentenceCount = Project.Sentences[popRange.SentenceType.Value].MaxSentenceCount;
            IxbeZoRule.ResetRangeList(popRange, maxSentenceCount, sentenceCount);
        }
    }
}
