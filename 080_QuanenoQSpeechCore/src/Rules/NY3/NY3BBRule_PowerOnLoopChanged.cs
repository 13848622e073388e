/*
 * Reapplies option, pin and step rules after the power-on loop switch changes. It resolves the NY3
 * option and pins PIN0 and PIN1, and returns if any is absent. It then runs the toggle and
 * internal feedback rules, then the IO mode and trigger mode rules for each pin, IO mode first.
 * Finally it revisits every step of every sentence table.
 */
using System.Linq;
using BinOptions = Quaneno.Bin.Core.Options;
namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3BBRule_PowerOnLoopChanged : AbstractRule<BinOptions.SwitchType>
    {
        public NY3BBRule_PowerOnLoopChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            var option = Project.Option as NY3Option;
            var pin0 = Project.Pins.ContainsKey(Bin.Core.Options.PinType.PIN0) ? Project.Pins[Bin.Core.Options.PinType.PIN0] as NY3Pin : null;
            var pin1 = Project.Pins.ContainsKey(Bin.Core.Options.PinType.PIN1) ? Project.Pins[Bin.Core.Options.PinType.PIN1] as NY3Pin : null;
            // Holds only the NY3Pin entries, keyed by pin type, for the internal feedback rule.
            var pins = Project.Pins.ToDictionary(item => item.Key, item => item.Value as NY3Pin).Where(item => item.Value != null).ToDictionary(item => item.Key, item => item.Value);

            if (new object[] { option, pin0, pin1 }.Any(item => item == null))
                return;

            NY3BBRule.OPTION_ToogleOnOffRule(option);
            NY3BBRule.OPTION_InternalFeedbackRule(option, pins);
            NY3BBRule.PIN_IOModeRule(option, pin0);
            NY3BBRule.PIN_TriggerModeRule(option, pin0);
            NY3BBRule.PIN_IOModeRule(option, pin1);
            NY3BBRule.PIN_TriggerModeRule(option, pin1);

            // For each step, and for PIN0 and then PIN1, the output-signal list is rebuilt from
            // the option. The step's output signal itself is changed only when Project.RuleEnable
            // is true, so with rules disabled only the lists are updated.
            foreach (var sentence in Project.Sentences.Items)
                foreach (var step in sentence.Value)
                {
                    NY3BBRule.ModifyOutputSignalList(step, pin0, sentence.Key, option);
                    if (Project.RuleEnable)
                        NY3BBRule.ModifyOutputSignal(pin0, step, sentence.Key);

                    NY3BBRule.ModifyOutputSignalList(step, pin1, sentence.Key, option);
                    if (Project.RuleEnable)
                        NY3BBRule.ModifyOutputSignal(pin1, step, sentence.Key);
                }
        }
    }
}
