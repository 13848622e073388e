/*
 * Reacts to an OKY1 sentence change. It re-derives PIN41's IO mode and the options that share
 * pins, checks the sentence count limit, and then revalidates both sentence pages.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3DBRule_OKY1SentenceChanged : AbstractRule<OKYSentenceType>
    {
        public NY3DBRule_OKY1SentenceChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            var option = (NY3Option)Project.Option;

            // Without PIN41 in the project, nothing runs, not even the sentence checks.
            if (!Quaneno.QSpeech.Core.Factory.OptionFactory.TryGetPin<NY3Pin>(Project.Pins, PinType.PIN41, out var pin))
                return;

            NY3DBRule.PIN_IOModeRule(pin, option);

            NY3DBRule.OPTION_SpecialSCRule(Project);
            NY3DBRule.OPTION_InternalFeedbackRule(option);
            NY3DBRule.OPTION_OneWireRule(Project);

            NY3DBRule.SENTENCE_MaxSentenceCountRule(Project);
            // Both sentence-change rules run after the count limit, so they see the trimmed state.
            new NY3DBRule_SentenceChange(Project).Excuse();
            new NY3DBRule_SentenceChange_2nd(Project).Excuse();

        }
    }
}
