/*
 * Reapplies the NY2 option and pin rules after the mode-switch key pin changes, then refreshes the
 * OKY step table. The option and pin rules run only when the option is an NY2Option, but the
 * step-table refresh runs in every case.
 */
namespace Quaneno.QTone.Core.Rules
{
    using Quaneno.Bin.Core.Options;
    using System.Linq;

    internal class NY2CARule_ModeSwitch_Key_Changed : AbstractRule<PinType>
    {
        public NY2CARule_ModeSwitch_Key_Changed(QToneProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            NY2Option option = this.Project.Option as NY2Option;
            if (option != null)
            {
                // This set excludes OPTION_ModeSwitch_Rule and OPTION_ModeSwitch_Key_Rule and
                // includes the matrix-combination and internal-feedback rules.
                NY2CARule.OPTION_AlarmSnooze_Rule(base.Project, option);
                NY2CARule.OPTION_AlarmSnooze_Key_Rule(base.Project, option);
                NY2CARule.OPTION_MotorRecover_Rule(base.Project, option);
                NY2CARule.OPTION_MotorRecover_OutputPin_Rule(option);
                NY2CARule.OPTION_MotorRecover_InputPin_Rule(base.Project, option);
                NY2CARule.OPTION_Toggle_Rule(base.Project, option);
                NY2CARule.OPTION_EdgeLoop_Rule(base.Project, option);
                NY2CARule.OPTION_Toggle_Key_Rule(base.Project, option);
                NY2CARule.OPTION_VoiceSelect_Rule(base.Project, option);
                NY2CARule.OPTION_MatrixCombination_Rule(base.Project, option);
                NY2CARule.OPTION_InternalFeedback_Rule(base.Project, option);
                // Each NY2Pin gets the IO mode rule, the three trigger-mode rules, debounce and
                // both sentence-range rules, in that fixed order.
                foreach (NY2Pin pin in from localPin in (from localPin in this.Project.Pins select localPin.Value)
                    where localPin is NY2Pin
                    select localPin)
                {
                    NY2CARule.PIN_PinIOMode_Rule(option, pin);
                    NY2CARule.PIN_TriggerMode_EL_Rule(option, pin);
                    NY2CARule.PIN_TriggerMode_UH_Rule(option, pin);
                    NY2CARule.PIN_TriggerMode_IR_Rule(option, pin);
                    NY2CARule.PIN_Debounce_Rule(option, pin);
                    NY2CARule.SENTENCE_SentenceRange_Rule(option, pin);
                    NY2CARule.SENTENCE_Matrix_SentenceRange_Rule(option, pin);
                }
            }
            // This sits outside the type check, so it runs even when the option is not an
            // NY2Option.
            NY2CARule.OKYStepTableRule(base.Project);
        }
    }
}
