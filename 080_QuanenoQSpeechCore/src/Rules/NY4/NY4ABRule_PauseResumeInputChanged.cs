/*
 * Handles a change of the pin assigned as the Pause/Resume input, and acts only while Pause/Resume
 * is enabled. It reruns the other option-level input rules and rebuilds the earlier pin (ExValue)
 * with the full per-pin rule set and its sentence range. It then resets the new pin's I/O mode. If
 * that leaves the pin an input, it rebuilds the pin the same way. In every case it finally forces
 * the new pin to Input. A missing earlier pin is skipped, and a missing new pin ends the method.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    /// <summary>
    /// NY4 Pause/Resume輸入改變規則
    /// </summary>
    internal class NY4ABRule_PauseResumeInputChanged : AbstractRule<PinType>
    {
        public NY4ABRule_PauseResumeInputChanged(QSpeechProject project)
            : base(project)
        {

        }
        public override void Excuse()
        {
            var option = (NY4Option)Project.Option;
            // When PauseResume is not Enable, the whole method does nothing.
            if (option.PauseResume.Value == SwitchType.Enable)
            {
                // 重設定OP輸入
                NY4ABRule.OPTION_MotorRecover1Rule(option);
                NY4ABRule.OPTION_Oky1SelectRule(option);
                NY4ABRule.OPTION_Oky2SelectRule(option);
                NY4ABRule.OPTION_ModeSwitchRule(option);
                NY4ABRule.OPTION_TestModeRule(option);
                NY4ABRule.OPTION_ResetRule(option);
                NY4ABRule.OPTION_MatrixCombinationRule(option);

                // 取消舊輸入，重置舊輸入
                if (OptionFactory.TryGetPin<NY4Pin>(Project.Pins, ExValue, out var pin1))
                {
                    // 重設定PIN
                    NY4ABRule.PIN_IOModeRule(pin1, option);
                    NY4ABRule.PIN_TriggerModeRule(pin1, option);
                    NY4ABRule.PIN_TriggerMode_2ndRule(pin1, option);
                    NY4ABRule.PIN_DebounceRule(pin1, option);
                    NY4ABRule.PIN_InputTypeRule(pin1, option, Project);
                    NY4ABRule.PIN_ToggleOnOffRule(pin1, option);
                    NY4ABRule.PIN_TriggerFunctionRule(pin1, option);
                    NY4ABRule.PIN_OKYResetOnOffRule(pin1, Project);
                    NY4ABRule.PIN_LevelSequentialRule(pin1, option);
                    NY4ABRule.PIN_EdgeLoopRule(pin1, option);
                    NY4ABRule.PIN_LoopOnOffRule(pin1, option);
                    NY4ABRule.PIN_LoopEndRule(pin1, option);

                    //   語音Range
                    NY4ABRule.SentenceRangeRule(pin1, Project, false);
                }

                // 開啟新輸入，檢查是否為TogglePlay
                if (OptionFactory.TryGetPin<NY4Pin>(Project.Pins, Value, out var pin2) == false)
                    return;

                // 重設定PIN
                NY4ABRule.PIN_IOModeRule(pin2, option);
                // The per-pin rules run only when PIN_IOModeRule left the new pin as Input. They
                // run before the pin is forced to Input at the end, so a pin that rule made an
                // output becomes Input without its trigger, debounce or loop settings being
                // recomputed.
                if (pin2.IO.Value == PinIoModeType.Input)
                {
                    NY4ABRule.PIN_TriggerModeRule(pin2, option);
                    NY4ABRule.PIN_TriggerMode_2ndRule(pin2, option);
                    NY4ABRule.PIN_DebounceRule(pin2, option);
                    NY4ABRule.PIN_InputTypeRule(pin2, option, Project);
                    NY4ABRule.PIN_ToggleOnOffRule(pin2, option);
                    NY4ABRule.PIN_TriggerFunctionRule(pin2, option);
                    NY4ABRule.PIN_OKYResetOnOffRule(pin2, Project);
                    NY4ABRule.PIN_LevelSequentialRule(pin2, option);
                    NY4ABRule.PIN_EdgeLoopRule(pin2, option);
                    NY4ABRule.PIN_LoopOnOffRule(pin2, option);
                    NY4ABRule.PIN_LoopEndRule(pin2, option);

                    //   語音Range
                    NY4ABRule.SentenceRangeRule(pin2, Project, false);
                }

                // 重新設定PPP
                pin2.IO.Value = PinIoModeType.Input;
            }
        }
    }
}
