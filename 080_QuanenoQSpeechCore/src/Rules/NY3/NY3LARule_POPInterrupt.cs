/*
 * When POP interrupt changes, re-runs the combined power-on-play, power-on-loop and POP-interrupt
 * rule.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    class NY3LARule_POPInterrupt : AbstractRule<SwitchType>
    {
        public NY3LARule_POPInterrupt(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            NY3LARule.OPTION_POP_POL_POPInterruptRule(this.Project);
        }
    }
}
