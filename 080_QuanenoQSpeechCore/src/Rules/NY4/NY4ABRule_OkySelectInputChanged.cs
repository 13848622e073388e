/*
 * Handles a change of the key pin of OKY1 or OKY2 select while that select is enabled.
 * ChangedAction rebuilds the earlier pin (ExValue) and the new pin (Value) with every per-pin
 * rule, including output type, and with their sentence ranges. It then reruns the option-level
 * input rules other than the OKY ones. Excuse follows it with the rule for the other OKY select.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    /// <summary>
    /// NY4 Okay輸入改變規則
    /// </summary>
    internal class NY4ABRule_OkySelectInputChanged : AbstractRule<PinType>
    {
        public NY4ABRule_OkySelectInputChanged(QSpeechProject project)
            : base(project)
        {

        }
        public override void Excuse()
        {
            var option = (NY4Option)Project.Option;
            // The two blocks are checked independently: if Option matches both keys and both
            // selects are Enable, ChangedAction runs twice.
            if (option.Oky1Select.Key.Equals(Option) == true && option.Oky1Select.Value == SwitchType.Enable)
            {
                ChangedAction(option);
                // Changing OKY1's pin rechecks OKY2 select, and the block below does the reverse.
                NY4ABRule.OPTION_Oky2SelectRule(option);
            }

            if (option.Oky2Select.Key.Equals(Option) == true && option.Oky2Select.Value == SwitchType.Enable)
            {
                ChangedAction(option);
                NY4ABRule.OPTION_Oky1SelectRule(option);
            }
        }

        /// <summary>
        /// 更動後的反應動作
        /// </summary>
        private void ChangedAction(NY4Option option)
        {
            // 重設定舊Pin
            if (OptionFactory.TryGetPin<NY4Pin>(Project.Pins, ExValue, out var oldPin) == true)
            {
                // The earlier pin is reset through both the input and output rules, including
                // PIN_OutputTypeRule, unlike most handlers here.
                NY4ABRule.PIN_IOModeRule(oldPin, option);
                NY4ABRule.PIN_TriggerModeRule(oldPin, option);
                NY4ABRule.PIN_TriggerMode_2ndRule(oldPin, option);
                NY4ABRule.PIN_ToggleOnOffRule(oldPin, option);
                NY4ABRule.PIN_TriggerFunctionRule(oldPin, option);
                NY4ABRule.PIN_OKYResetOnOffRule(oldPin, Project);
                NY4ABRule.PIN_LevelSequentialRule(oldPin, option);
                NY4ABRule.PIN_EdgeLoopRule(oldPin, option);
                NY4ABRule.PIN_LoopOnOffRule(oldPin, option);
                NY4ABRule.PIN_LoopEndRule(oldPin, option);
                NY4ABRule.PIN_InputTypeRule(oldPin, option, Project);
                NY4ABRule.PIN_OutputTypeRule(oldPin, Project);
                NY4ABRule.PIN_DebounceRule(oldPin, option);

                //   語音Range
                NY4ABRule.SentenceRangeRule(oldPin, Project, Project.RuleEnable);
            }


            // 重設定新Pin
            if (OptionFactory.TryGetPin<NY4Pin>(Project.Pins, Value, out var newPin) == false)
                return;
            NY4ABRule.PIN_IOModeRule(newPin, option);
            NY4ABRule.PIN_TriggerModeRule(newPin, option);
            NY4ABRule.PIN_TriggerMode_2ndRule(newPin, option);
            NY4ABRule.PIN_ToggleOnOffRule(newPin, option);
            NY4ABRule.PIN_TriggerFunctionRule(newPin, option);
            NY4ABRule.PIN_OKYResetOnOffRule(newPin, Project);
            NY4ABRule.PIN_LevelSequentialRule(newPin, option);
            NY4ABRule.PIN_EdgeLoopRule(newPin, option);
            NY4ABRule.PIN_LoopOnOffRule(newPin, option);
            NY4ABRule.PIN_LoopEndRule(newPin, option);
            NY4ABRule.PIN_InputTypeRule(newPin, option, Project);
            NY4ABRule.PIN_OutputTypeRule(newPin, Project);
            NY4ABRule.PIN_DebounceRule(newPin, option);

            //   語音Range
            NY4ABRule.SentenceRangeRule(newPin, Project, Project.RuleEnable);

            // Motor Recover1
            NY4ABRule.OPTION_MotorRecover1Rule(option);

            // Pause/Resume
            NY4ABRule.OPTION_PauseResumeRule(option);

            // ModeSwitch
            NY4ABRule.OPTION_ModeSwitchRule(option);

            // Test Mode
            NY4ABRule.OPTION_TestModeRule(option);

            // Reset
            NY4ABRule.OPTION_ResetRule(option);

            // Matrix Combination
            NY4ABRule.OPTION_MatrixCombinationRule(option);
        }
    }
}
