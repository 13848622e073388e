/*
 * Reacts to a change of sentence type in the first sentence page. It refreshes the OKY step table
 * and the power-on-play range, and resets the power-on-play range list. For each NY4 pin, it then
 * reapplies the sentence-range rule and rebuilds the pin's range list from the sentence count and
 * maximum of the chosen type, and recomputes the total ROM size at the end.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Rules.NY3;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    /// <summary>
    /// Sentence's SentenceType Change
    /// </summary>
    class IxbeZoRule_SentenceTypeChange : AbstractRule<StepTableType>
    {
        public IxbeZoRule_SentenceTypeChange(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            IxbeZoRule.OKYStepTableRule(Project);
            IxbeZoRule.POPRangeRule(Project);
            ResetRangeList_POP();// Because it have not extra sentence

            foreach (var pin in Project.Pins)
            {
                NY4Pin nyPin = pin.Value as NY4Pin;

                var rangeOption = pin.Value.Range;
                // Count and maximum come from the sentence table chosen by this pin's range.
                // ResetRangeList uses them to rebuild that pin's selectable range.
                int count = Project.Sentences[rangeOption.SentenceType.Value].SentenceCollection.Count;
                int maxSentenceCount = Project.Sentences[rangeOption.SentenceType.Value].MaxSentenceCount;
                if (nyPin != null)
                {
                    //Sentence Range
                    IxbeZoRule.SentenceRangeRule(nyPin, Project, false);
                    IxbeZoRule.ResetRangeList(rangeOption, maxSentenceCount, count);
                    //OKY Sentence
                    IxbeZoRule.OKYStepTableRule(Project);
                }
            }

            Project.CaculateTotalRomSize();
        }

        protected void ResetRangeList_POP()
        {
            // The power-on-play range has no pin, so it is reset separately from the same kind of
            // count and maximum.
            var rangeOption = Project.Sentences.POPSentence;

            int count = Project.Sentences[rangeOption.SentenceType.Value].SentenceCollection.Count;
            int maxSentenceCount = Project.Sentences[rangeOption.SentenceType.Value].MaxSentenceCount;


            IxbeZoRule.ResetRangeList(rangeOption, maxSentenceCount, count);
        }
    }
}
