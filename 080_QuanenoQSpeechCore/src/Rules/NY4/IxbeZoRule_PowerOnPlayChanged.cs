/*
 * Handles a change to either of the two power-on-play settings. The rule reruns the loop and
 * interrupt rules only for the setting that changed. It then always rebuilds the power-on-play
 * range, the sentences for both pages and the OKY step table.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    internal class IxbeZoRule_PowerOnPlayChanged : AbstractRule<SwitchType>
    {
        public IxbeZoRule_PowerOnPlayChanged(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            var option = (NY4Option)Project.Option;

            // Comparing each setting with the rule's Option picks out the setting that fired. If
            // neither matches, only the four shared steps at the end run.
            if (option.PowerOnPlay.Equals(Option))
            {
                //Option_PowerOnLoop
                IxbeZoRule.OPTION_PowerOnLoopRule(option);
                //Option_POPInterrupt
                IxbeZoRule.OPTION_POPInterruptRule(option);
            }

            if (option.PowerOnPlay_2nd.Equals(Option))
            {
                //Option_PowerOnLoop_2nd
                IxbeZoRule.OPTION_PowerOnLoop_2ndRule(option);
                //Option_POPInterrupt_2nd
                IxbeZoRule.OPTION_POPInterrupt_2ndRule(option);
            }

            //Pop區段
            IxbeZoRule.POPRangeRule(Project);
            //Sentence
            IxbeZoRule.SentenceRule(Project);
            //Sentence 2nd
            IxbeZoRule.Sentence2ndRule(Project);
            //OKY Step Table
            IxbeZoRule.OKYStepTableRule(Project);
        }
    }
}
