/*
 * Responds to a new pin being chosen as the Motor Recover input. Excuse acts only when the changed
 * option is MotorRecover1.InputPin. When Motor Recover is enabled, ChangedAction rebuilds the
 * earlier pin (ExValue) and the new pin (Value) with the full per-pin rule set and their sentence
 * ranges. ExcuteRules then reruns the other option-level input rules, and the output pin rule runs
 * last.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    /// <summary>
    /// Motor Recover輸入改變規則
    /// </summary>
    internal class NY4ABRule_MotorRecoverInputChanged : AbstractRule<PinType>
    {
        public NY4ABRule_MotorRecoverInputChanged(QSpeechProject project)
            : base(project)
        {

        }
        public override void Excuse()
        {
            var option = (NY4Option)Project.Option;
            // Any other option reaching this rule is ignored, so nothing changes.
            if (option.MotorRecover1.InputPin.Equals(Option) == true)
            {
                // The pins are rebuilt before ExcuteRules and OPTION_MotorRecover1_OutputPin_Rule
                // run.
                ChangedAction(option, option.MotorRecover1.Value);
                ExcuteRules(option);
                NY4ABRule.OPTION_MotorRecover1_OutputPin_Rule(option);
            }
        }

        /// <summary>
        /// 更動後的反應動作
        /// </summary>
        private void ChangedAction(NY4Option option, SwitchType value)
        {
            // With Motor Recover not Enable, neither pin is rebuilt, yet ExcuteRules and the
            // output pin rule still run from Excuse.
            if (value != SwitchType.Enable)
                return;

            // 重設定舊Pin
            if (OptionFactory.TryGetPin<NY4Pin>(Project.Pins, ExValue, out var myPin))
            {
                NY4ABRule.PIN_IOModeRule(myPin, option);
                NY4ABRule.PIN_TriggerModeRule(myPin, option);
                NY4ABRule.PIN_TriggerMode_2ndRule(myPin, option);
                NY4ABRule.PIN_DebounceRule(myPin, option);
                NY4ABRule.PIN_InputTypeRule(myPin, option, Project);
                NY4ABRule.PIN_ToggleOnOffRule(myPin, option);
                NY4ABRule.PIN_TriggerFunctionRule(myPin, option);
                NY4ABRule.PIN_OKYResetOnOffRule(myPin, Project);
                NY4ABRule.PIN_LevelSequentialRule(myPin, option);
                NY4ABRule.PIN_EdgeLoopRule(myPin, option);
                NY4ABRule.PIN_LoopOnOffRule(myPin, option);
                NY4ABRule.PIN_LoopEndRule(myPin, option);

                //   語音Range
                NY4ABRule.SentenceRangeRule(myPin, Project, false);
            }

            // 重設定新Pin
            if (OptionFactory.TryGetPin<NY4Pin>(Project.Pins, Value, out myPin) == false)
                return;
            NY4ABRule.PIN_IOModeRule(myPin, option);
            NY4ABRule.PIN_TriggerModeRule(myPin, option);
            NY4ABRule.PIN_TriggerMode_2ndRule(myPin, option);
            NY4ABRule.PIN_DebounceRule(myPin, option);
            NY4ABRule.PIN_InputTypeRule(myPin, option, Project);
            NY4ABRule.PIN_ToggleOnOffRule(myPin, option);
            NY4ABRule.PIN_TriggerFunctionRule(myPin, option);
            NY4ABRule.PIN_OKYResetOnOffRule(myPin, Project);
            NY4ABRule.PIN_LevelSequentialRule(myPin, option);
            NY4ABRule.PIN_EdgeLoopRule(myPin, option);
            NY4ABRule.PIN_LoopOnOffRule(myPin, option);
            NY4ABRule.PIN_LoopEndRule(myPin, option);

            //   語音Range
            NY4ABRule.SentenceRangeRule(myPin, Project, false);
        }

        /// <summary>
        /// 執行規則
        /// </summary>
        private void ExcuteRules(NY4Option option)
        {
            // Runs whatever the Motor Recover enable state is; the Motor Recover option rule
            // itself is not in this list.
            NY4ABRule.OPTION_Oky1SelectRule(option);
            NY4ABRule.OPTION_Oky2SelectRule(option);
            NY4ABRule.OPTION_ModeSwitchRule(option);
            NY4ABRule.OPTION_PauseResumeRule(option);
            NY4ABRule.OPTION_TestModeRule(option);
            NY4ABRule.OPTION_ResetRule(option);
            NY4ABRule.OPTION_MatrixCombinationRule(option);
        }
    }
}
