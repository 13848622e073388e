/*
 * Reapplies dependent rules after the OKY sentence sequence switch changes. It resolves the NY3
 * option and pins PIN0 and PIN1, and returns quietly if any of them is missing or of another type.
 * It then runs the internal feedback, toggle and power-on-play option rules, the IO mode rule for
 * both pins, a trigger-mode step for PIN1, and finally the sentences rule.
 */
using System.Linq;
using BinOptions = Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3BBRule_OKYSentenceSeqChanged : AbstractRule<BinOptions.SwitchType>
    {
        public NY3BBRule_OKYSentenceSeqChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            var option = Project.Option as NY3Option;
            var pin0 = Project.Pins.ContainsKey(Bin.Core.Options.PinType.PIN0) ? Project.Pins[Bin.Core.Options.PinType.PIN0] as NY3Pin : null;
            var pin1 = Project.Pins.ContainsKey(Bin.Core.Options.PinType.PIN1) ? Project.Pins[Bin.Core.Options.PinType.PIN1] as NY3Pin : null;
            // Holds only the pins that are NY3Pin, keyed by pin type. It is passed to the option
            // rules that look across all pins.
            var pins = Project.Pins.ToDictionary(item => item.Key, item => item.Value as NY3Pin).Where(item => item.Value != null).ToDictionary(item => item.Key, item => item.Value);

            if (new object[] { option, pin0, pin1 }.Any(item => item == null))
                return;

            NY3BBRule.OPTION_InternalFeedbackRule(option, pins);
            NY3BBRule.OPTION_ToogleOnOffRule(option);
            NY3BBRule.OPTION_PowerOnPlayRule(option, pins);

            NY3BBRule.PIN_IOModeRule(option, pin0);
            NY3BBRule.PIN_IOModeRule(option, pin1);
            // In edge-detection mode PIN1 takes PIN0's EL, UH and RI trigger modes, so both pins
            // trigger alike. In any other mode PIN1's trigger mode comes from PIN_TriggerModeRule
            // instead.
            if (option.SentenceSeq.Value == BinOptions.SwitchType.EDGE_DETECTION)
            {
                pin1.InputOption.TriggerMode.EL.Value = pin0.InputOption.TriggerMode.EL.Value;
                pin1.InputOption.TriggerMode.UH.Value = pin0.InputOption.TriggerMode.UH.Value;
                pin1.InputOption.TriggerMode.RI.Value = pin0.InputOption.TriggerMode.RI.Value;
            }
            else
                NY3BBRule.PIN_TriggerModeRule(option, pin1);

            NY3BBRule.SentencesRule(Project);
        }
    }
}
