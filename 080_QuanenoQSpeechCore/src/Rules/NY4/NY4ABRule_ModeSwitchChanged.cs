/*
 * Reacts to the NY4 mode switch being turned on or off by rerunning the dependent NY4ABRule rules
 * against the project's NY4Option. Excuse finds the pin named by ModeSwitch.Key and resets its I/O
 * mode, forcing it to Input when the switch is Enable. It then reapplies the full per-pin rule set
 * and sentence range to every NY4 pin. Finally it reruns the option-level input rules, the 2nd OP
 * sentence rule, the OKY step table and the 2nd power-on-play rules. All rules change the shared
 * Project and option in place, in the order key pin, all pins, options.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using System;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    /// <summary>
    /// NY4 MODE切換規則
    /// </summary>
    internal class NY4ABRule_ModeSwitchChanged : AbstractRule<SwitchType>
    {
        public NY4ABRule_ModeSwitchChanged(QSpeechProject project)
            : base(project)
        {

        }
        public override void Excuse()
        {
            // The cast assumes Project.Option is an NY4Option; any other option type throws
            // InvalidCastException here.
            var option = (NY4Option)Project.Option;
            // If ModeSwitch.Key names no pin in Project.Pins, nothing is recomputed at all,
            // including the all-pin loop and the option rules below.
            if (OptionFactory.TryGetPin<NY4Pin>(Project.Pins, option.ModeSwitch.Key.Value, out var myPin) == false)
                return;

            // 重新設定I/O Mode
            NY4ABRule.PIN_IOModeRule(myPin, option);

            // 如果啟用，設成Input
            if (Value == SwitchType.Enable)
            {
                // Applied after PIN_IOModeRule, so when the switch is Enable the forced Input
                // overrides whatever that rule chose; otherwise the rule's choice stands.
                myPin.IO.Value = PinIoModeType.Input;
            }

            // 重新設定PIN
            foreach (var myItem in OptionFactory.GetPins<NY4Pin>(Project.Pins))
            {
                //   語音Range
                NY4ABRule.SentenceRangeRule(myItem.Value, Project, false);

                //   Trigger Mode
                NY4ABRule.PIN_TriggerModeRule(myItem.Value, option);

                //   Trigger Mode 2nd
                NY4ABRule.PIN_TriggerMode_2ndRule(myItem.Value, option);

                //   Debounce
                NY4ABRule.PIN_DebounceRule(myItem.Value, option);

                //   重新設定TriggerFunction
                NY4ABRule.PIN_TriggerFunctionRule(myItem.Value, option);

                //   重新設定OKY.ResetOnOff
                NY4ABRule.PIN_OKYResetOnOffRule(myItem.Value, Project);

                //   重設設定Level Sequential
                NY4ABRule.PIN_LevelSequentialRule(myItem.Value, option);

                //   重新設定Input Type
                NY4ABRule.PIN_InputTypeRule(myItem.Value, option, Project);

                //   重新設定Toggle On Off
                NY4ABRule.PIN_ToggleOnOffRule(myItem.Value, option);

                //   重新設定Edge Loop
                NY4ABRule.PIN_EdgeLoopRule(myItem.Value, option);

                //   重新設定Loop On Off
                NY4ABRule.PIN_LoopOnOffRule(myItem.Value, option);

                //   重新設定Loop End
                NY4ABRule.PIN_LoopEndRule(myItem.Value, option);
            }

            // 重設定OP輸入
            NY4ABRule.OPTION_ModeSwitch_InputRule(Project);

            // Motor Recover1
            NY4ABRule.OPTION_MotorRecover1Rule(option);

            // Oky1Select
            NY4ABRule.OPTION_Oky1SelectRule(option);

            // Oky2Select
            NY4ABRule.OPTION_Oky2SelectRule(option);

            // Pause/Resume
            NY4ABRule.OPTION_PauseResumeRule(option);

            // Test Mode
            NY4ABRule.OPTION_TestModeRule(option);

            // Reset
            NY4ABRule.OPTION_ResetRule(option);

            // 重設定Matrix Combination
            NY4ABRule.OPTION_MatrixCombinationRule(option);

            // 重新設定2nd OP語音
            NY4ABRule.Sentence2ndRule(Project);

            // OKY步驟表
            NY4ABRule.OKYStepTableRule(Project);

            // 重新設定Power On Play 2nd
            NY4ABRule.OPTION_PowerOnPlay_2ndRule(option);

            // 重新設定Power On Loop 2nd
            NY4ABRule.OPTION_PowerOnLoop_2ndRule(option);

            // 重新設定POP Interrupt 2nd
            NY4ABRule.OPTION_POPInterrupt_2ndRule(option);

            // 重新設定POP Range
            NY4ABRule.POPRangeRule(Project);
        }
    }
}
