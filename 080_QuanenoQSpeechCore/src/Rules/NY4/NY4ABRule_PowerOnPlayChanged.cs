/*
 * Reacts to the Power On Play switch or its 2nd counterpart changing. Option decides which loop
 * and interrupt rules rerun. The POP range, both OP sentence pages and the OKY step table are
 * rebuilt in every case.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using System;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    /// <summary>
    /// NY4 Power On Play作動規則
    /// </summary>
    internal class NY4ABRule_PowerOnPlayChanged : AbstractRule<SwitchType>
    {
        public NY4ABRule_PowerOnPlayChanged(QSpeechProject project)
            : base(project)
        {

        }
        public override void Excuse()
        {
            var option = (NY4Option)Project.Option;

            // 1.總開關
            if (option.PowerOnPlay.Equals(Option))
            {
                // Reached only when Option equals PowerOnPlay; the 2nd block below is tested on
                // its own, so a given Option runs at most the blocks it matches.
                NY4ABRule.OPTION_PowerOnLoopRule(option);
                NY4ABRule.OPTION_POPInterruptRule(option);
            }

            // 2.2nd總開關
            if (option.PowerOnPlay_2nd.Equals(Option))
            {
                NY4ABRule.OPTION_PowerOnLoop_2ndRule(option);
                NY4ABRule.OPTION_POPInterrupt_2ndRule(option);
            }

            // POP語音Range
            NY4ABRule.POPRangeRule(Project);

            // 重新設定OP語音
            NY4ABRule.SentenceRule(Project);

            // 重新設定2nd OP語音
            NY4ABRule.Sentence2ndRule(Project);

            // OKY步驟表
            NY4ABRule.OKYStepTableRule(Project);
        }
    }
}
