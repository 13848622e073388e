/*
 * Re-applies nine option rules and then twelve per-pin rules to every NY2Pin, but only when the
 * project option is an NY2Option. The OKY step-table rule follows whether or not that cast
 * succeeded. Each pin goes through all its rules in one pass before the next pin, so later rules
 * for a pin see what earlier ones left on it.
 */
using Quaneno.Bin.Core.Options;
using System.Linq;

namespace Quaneno.QTone.Core.Rules
{
    using IPin = NY2Pin;

    internal class NY2CARule_MotorRecover_SeneorInput_Changed : AbstractRule<PinType>
    {
        public NY2CARule_MotorRecover_SeneorInput_Changed(QToneProject project) : base(project) { }

        public override void Excuse()
        {
            var opt = Project.Option as NY2Option;

            if (opt != null)
            {
                NY2CARule.OPTION_AlarmSnooze_Rule(Project, opt);
                NY2CARule.OPTION_AlarmSnooze_Key_Rule(Project, opt);
                NY2CARule.OPTION_ModeSwitch_Rule(Project, opt);
                NY2CARule.OPTION_ModeSwitch_Key_Rule(Project, opt);
                NY2CARule.OPTION_Toggle_Rule(Project, opt);
                NY2CARule.OPTION_EdgeLoop_Rule(Project, opt);
                NY2CARule.OPTION_Toggle_Key_Rule(Project, opt);
                NY2CARule.OPTION_VoiceSelect_Rule(Project, opt);
                NY2CARule.OPTION_MatrixCombination_Rule(Project, opt);

                // This pin pass is wider than the IO and trigger-mode checks alone. It also runs
                // the debounce rule, the input, output and connected type rules, the reset rule,
                // the trigger-function rule and both sentence-range rules, all with the same
                // option.
                foreach (var pin in Project.Pins.Select(localPin => localPin.Value).OfType<IPin>())
                {
                    NY2CARule.PIN_PinIOMode_Rule(opt, pin);
                    NY2CARule.PIN_TriggerMode_EL_Rule(opt, pin);
                    NY2CARule.PIN_TriggerMode_UH_Rule(opt, pin);
                    NY2CARule.PIN_TriggerMode_IR_Rule(opt, pin);
                    NY2CARule.PIN_Debounce_Rule(opt, pin);
                    NY2CARule.PIN_InputType_Rule(opt, pin);
                    NY2CARule.PIN_OutputType_Rule(opt, pin);
                    NY2CARule.PIN_ConnectedType_Rule(opt, pin);
                    NY2CARule.PIN_ResetOnOff_Rule(Project, opt, pin);
                    NY2CARule.PIN_TriggerFunciton_Rule(opt, pin);
                    NY2CARule.SENTENCE_SentenceRange_Rule(opt, pin);
                    NY2CARule.SENTENCE_Matrix_SentenceRange_Rule(opt, pin);
                }
            }

            // Runs after the pin loop and outside the option check, so a project whose option is
            // not an NY2Option still gets this rule.
            NY2CARule.OKYStepTableRule(this.Project);
        }
    }
}
