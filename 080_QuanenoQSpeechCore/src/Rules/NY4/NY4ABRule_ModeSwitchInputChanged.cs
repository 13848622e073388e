/*
 * Handles a change of the pin assigned as the mode switch input, and acts only while the mode
 * switch is enabled. Excuse first reruns the option-level input rules. It then rebuilds the
 * earlier pin held in ExValue with the full per-pin rule set and its sentence range. Last it
 * resets the pin held in Value, sets it to Input and rebuilds it the same way. A missing earlier
 * pin is skipped, and a missing new pin ends the method.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    /// <summary>
    /// NY4 MODE輸入改變規則
    /// </summary>
    internal class NY4ABRule_ModeSwitchInputChanged : AbstractRule<PinType>
    {
        public NY4ABRule_ModeSwitchInputChanged(QSpeechProject project)
            : base(project)
        {

        }
        public override void Excuse()
        {
            // The cast assumes Project.Option is an NY4Option; any other option type throws here.
            var option = (NY4Option)Project.Option;
            // When ModeSwitch is anything other than Enable, the new input assignment is ignored
            // and no option or pin rule runs.
            if (option.ModeSwitch.Value != SwitchType.Enable)
                return;

            // 重新設定OP輸入
            NY4ABRule.OPTION_MotorRecover1Rule(option);
            NY4ABRule.OPTION_Oky1SelectRule(option);
            NY4ABRule.OPTION_Oky2SelectRule(option);
            NY4ABRule.OPTION_PauseResumeRule(option);
            NY4ABRule.OPTION_TestModeRule(option);
            NY4ABRule.OPTION_ResetRule(option);
            NY4ABRule.OPTION_MatrixCombinationRule(option);

            // 取消台前輸入，重置台前
            if (OptionFactory.TryGetPin<NY4Pin>(Project.Pins, ExValue, out var exPin))
            {
                // 重新設定I/O Mode
                NY4ABRule.PIN_IOModeRule(exPin, option);

                // 重新設定PIN
                NY4ABRule.PIN_TriggerModeRule(exPin, option);
                NY4ABRule.PIN_TriggerMode_2ndRule(exPin, option);
                NY4ABRule.PIN_DebounceRule(exPin, option);
                NY4ABRule.PIN_InputTypeRule(exPin, option, Project);
                NY4ABRule.PIN_ToggleOnOffRule(exPin, option);
                NY4ABRule.PIN_TriggerFunctionRule(exPin, option);
                NY4ABRule.PIN_OKYResetOnOffRule(exPin, Project);
                NY4ABRule.PIN_LevelSequentialRule(exPin, option);
                NY4ABRule.PIN_EdgeLoopRule(exPin, option);
                NY4ABRule.PIN_LoopOnOffRule(exPin, option);
                NY4ABRule.PIN_LoopEndRule(exPin, option);

                //   語音Range
                NY4ABRule.SentenceRangeRule(exPin, Project, false);
            }

            // 開啟台前輸入，檢查是否為TogglePlay
            if (OptionFactory.TryGetPin<NY4Pin>(Project.Pins, Value, out var newPin) == false)
                return;

            // 重新設定I/O Mode
            NY4ABRule.PIN_IOModeRule(newPin, option);
            // Set right after PIN_IOModeRule, so the per-pin rules below work on an input pin
            // whatever that rule decided.
            newPin.IO.Value = PinIoModeType.Input;

            if (newPin.IO.Value == PinIoModeType.Input)
            {
                // 重新設定PIN
                NY4ABRule.PIN_TriggerModeRule(newPin, option);
                NY4ABRule.PIN_TriggerMode_2ndRule(newPin, option);
                NY4ABRule.PIN_DebounceRule(newPin, option);
                NY4ABRule.PIN_InputTypeRule(newPin, option, Project);
                NY4ABRule.PIN_ToggleOnOffRule(newPin, option);
                NY4ABRule.PIN_TriggerFunctionRule(newPin, option);
                NY4ABRule.PIN_OKYResetOnOffRule(newPin, Project);
                NY4ABRule.PIN_LevelSequentialRule(newPin, option);
                NY4ABRule.PIN_EdgeLoopRule(newPin, option);
                NY4ABRule.PIN_LoopOnOffRule(newPin, option);
                NY4ABRule.PIN_LoopEndRule(newPin, option);

                //   語音Range
                NY4ABRule.SentenceRangeRule(newPin, Project, false);
            }

            // 將台前切為Input
            newPin.IO.Value = PinIoModeType.Input;
        }
    }
}
