/*
 * Handles a change of either power-on-play switch. It runs the loop and interrupt rules of
 * whichever switch equals the changed Option, then always re-runs the POP range, sentence, second
 * sentence and OKY step table rules.
 */
using Quaneno.Bin.Core.Options;
using System;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    class NY4PlusRule_PowerOnPlayChanged : AbstractRule<SwitchType>
    {
        public NY4PlusRule_PowerOnPlayChanged(QSpeechProject project)
            : base(project)
        {
        }

        public override void Excuse()
        {
            NY4Option option = (NY4Option)this.Project.Option;
            // This compares the whole option entry with Option, not its Key as the OKY handlers
            // do.
            if (option.PowerOnPlay.Equals(this.Option))
            {
                NY4PlusRule.OPTION_PowerOnLoopRule(option);
                NY4PlusRule.OPTION_POPInterruptRule(option);
            }
            if (option.PowerOnPlay_2nd.Equals(this.Option))
            {
                NY4PlusRule.OPTION_PowerOnLoop_2ndRule(option);
                NY4PlusRule.OPTION_POPInterrupt_2ndRule(option);
            }

            NY4PlusRule.POPRangeRule(this.Project);
            NY4PlusRule.SentenceRule(this.Project);
            NY4PlusRule.Sentence2ndRule(this.Project);
            NY4PlusRule.OKYStepTableRule(this.Project);
        }
    }
}
