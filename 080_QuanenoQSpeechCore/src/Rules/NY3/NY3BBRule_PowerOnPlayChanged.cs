/*
 * Reapplies dependent rules after the power-on play switch changes. It first runs the power-on
 * loop, OKY sentence sequence and internal feedback option rules, then the sentences and POP
 * sentences rules, then PIN1's trigger mode, and last the single sentence rule.
 */
using System.Linq;
using BinOptions = Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3BBRule_PowerOnPlayChanged : AbstractRule<BinOptions.SwitchType>
    {
        public NY3BBRule_PowerOnPlayChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            var option = Project.Option as NY3Option;
            var pin1 = Project.Pins.ContainsKey(Bin.Core.Options.PinType.PIN1) ? Project.Pins[Bin.Core.Options.PinType.PIN1] as NY3Pin : null;
            var pins = Project.Pins.ToDictionary(item => item.Key, item => item.Value as NY3Pin).Where(item => item.Value != null).ToDictionary(item => item.Key, item => item.Value);

            // Only the option and PIN1 are required here. PIN0 is read only through the pins
            // dictionary, so a project without PIN0 still runs.
            if (new object[] { option, pin1 }.Any(item => item == null))
                return;

            NY3BBRule.OPTION_PowerOnLoopRule(option);
            NY3BBRule.OPTION_OKYSentenceSeqRule(option, pins);
            NY3BBRule.OPTION_InternalFeedbackRule(option, pins);

            NY3BBRule.SentencesRule(Project);
            NY3BBRule.POPSentencesRule(Project);
            NY3BBRule.PIN_TriggerModeRule(option, pin1);
            NY3BBRule.SentenceRule(Project);
        }
    }
}
