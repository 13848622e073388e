/*
 * Reapplies the NY2 rule set after the motor-recover switch changes. The other option rules run
 * first, then the motor-recover output pin, input pin, signal and time rules, then a wider per-pin
 * pass. The OKY step-table refresh comes last. The option and pin work needs an NY2Option, but the
 * step-table refresh runs regardless.
 */
namespace Quaneno.QTone.Core.Rules
{
    using Quaneno.Bin.Core.Options;
    using System.Linq;

    internal class NY2CARule_MotorRecover_Changed : AbstractRule<SwitchType>
    {
        public NY2CARule_MotorRecover_Changed(QToneProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            NY2Option option = this.Project.Option as NY2Option;
            if (option != null)
            {
                // OPTION_MotorRecover_Rule itself is not called here; only its output pin, input
                // pin, signal and time rules are.
                NY2CARule.OPTION_AlarmSnooze_Rule(base.Project, option);
                NY2CARule.OPTION_AlarmSnooze_Key_Rule(base.Project, option);
                NY2CARule.OPTION_ModeSwitch_Rule(base.Project, option);
                NY2CARule.OPTION_ModeSwitch_Key_Rule(base.Project, option);
                NY2CARule.OPTION_Toggle_Rule(base.Project, option);
                NY2CARule.OPTION_EdgeLoop_Rule(base.Project, option);
                NY2CARule.OPTION_Toggle_Key_Rule(base.Project, option);
                NY2CARule.OPTION_VoiceSelect_Rule(base.Project, option);
                NY2CARule.OPTION_MatrixCombination_Rule(base.Project, option);
                NY2CARule.OPTION_InternalFeedback_Rule(base.Project, option);
                NY2CARule.OPTION_MotorRecover_OutputPin_Rule(option);
                NY2CARule.OPTION_MotorRecover_InputPin_Rule(base.Project, option);
                NY2CARule.OPTION_MotorRecover_Signal_Rule(option);
                NY2CARule.OPTION_MotorRecover_Time_Rule(option);
                // Compared with the mode-switch handlers, this pin pass adds the input type,
                // output type, connected type, reset on/off and trigger function rules. The reset
                // on/off rule is the only pin rule that also receives the project.
                foreach (NY2Pin pin in from localPin in (from localPin in this.Project.Pins select localPin.Value)
                    where localPin is NY2Pin
                    select localPin)
                {
                    NY2CARule.PIN_PinIOMode_Rule(option, pin);
                    NY2CARule.PIN_TriggerMode_EL_Rule(option, pin);
                    NY2CARule.PIN_TriggerMode_UH_Rule(option, pin);
                    NY2CARule.PIN_TriggerMode_IR_Rule(option, pin);
                    NY2CARule.PIN_Debounce_Rule(option, pin);
                    NY2CARule.PIN_InputType_Rule(option, pin);
                    NY2CARule.PIN_OutputType_Rule(option, pin);
                    NY2CARule.PIN_ConnectedType_Rule(option, pin);
                    NY2CARule.PIN_ResetOnOff_Rule(base.Project, option, pin);
                    NY2CARule.PIN_TriggerFunciton_Rule(option, pin);
                    NY2CARule.SENTENCE_SentenceRange_Rule(option, pin);
                    NY2CARule.SENTENCE_Matrix_SentenceRange_Rule(option, pin);
                }
            }
            // This runs even when the option cast fails, after any pin work has finished.
            NY2CARule.OKYStepTableRule(base.Project);
        }
    }
}
