/*
 * Mirrors the first-page sentence-type change rule, but for the second page. Pin ranges are read
 * from Range_2nd, and sentence counts and maxima come from Sentences_Page2. It still refreshes the
 * OKY step table and the power-on-play range first. It then rebuilds each NY4 pin's second-page
 * range list and recomputes the total ROM size at the end.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Core.Rules.NY3;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    /// <summary>
    /// Sentence_2nd's SentenceType Change
    /// </summary>
    class IxbeZoRule_SentenceTypeChange_2nd : AbstractRule<StepTableType>
    {
        public IxbeZoRule_SentenceTypeChange_2nd(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            IxbeZoRule.OKYStepTableRule(Project);
            IxbeZoRule.POPRangeRule(Project);
            ResetRangeList_POP();// Because it have not extra sentence

            foreach (var pin in Project.Pins)
            {
                NY4Pin nyPin = pin.Value as NY4Pin;

                var rangeOption = pin.Value.Range_2nd;
                // Count and maximum come from the second-page sentence table chosen by the pin's
                // Range_2nd. The first-page tables are not consulted here.
                int count = Project.Sentences_Page2[rangeOption.SentenceType.Value].SentenceCollection.Count;
                int maxSentenceCount = Project.Sentences_Page2[rangeOption.SentenceType.Value].MaxSentenceCount;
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
            // The second page's power-on-play range is rebuilt from that page's sentence count and
            // maximum.
            var rangeOption = Project.Sentences_Page2.POPSentence;

            int count = Project.Sentences_Page2[rangeOption.SentenceType.Value].SentenceCollection.Count;
            int maxSentenceCount = Project.Sentences_Page2[rangeOption.SentenceType.Value].MaxSentenceCount;


            IxbeZoRule.ResetRangeList(rangeOption, maxSentenceCount, count);
        }
    }
}
