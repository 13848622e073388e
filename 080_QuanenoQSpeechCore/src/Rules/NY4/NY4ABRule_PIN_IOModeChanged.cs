/*
 * Recomputes everything that depends on one pin's I/O direction when it changes. Excuse resets the
 * changed pin through the full per-pin rule set, including output type. It then redoes the
 * sentence ranges of every NY4 pin, both OP sentence pages and the OKY step table, and the reset
 * setting of enabled OKY pins. Last come the output signal rules of both sentence pages for the
 * changed pin.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    /// <summary>
    /// NY4 輸入I/O切換規則
    /// </summary>
    internal class NY4ABRule_PIN_IOModeChanged : AbstractPinRule<PinIoModeType>
    {
        public NY4ABRule_PIN_IOModeChanged(QSpeechProject project)
            : base(project)
        {

        }
        public override void Excuse()
        {
            // The cast assumes Project.Option is an NY4Option; any other option type throws here.
            var option = (NY4Option)Project.Option;
            // Pin is the pin whose mode changed; if it is not found in Project.Pins, nothing runs.
            if (OptionFactory.TryGetPin<NY4Pin>(Project.Pins, Pin, out var myPin) == false)
                return;

            // 重新設定I/O Mode
            NY4ABRule.PIN_IOModeRule(myPin, option);

            // 重新設定OutputType
            NY4ABRule.PIN_OutputTypeRule(myPin, Project);

            // 重新設定InputType
            NY4ABRule.PIN_InputTypeRule(myPin, option, Project);

            // 重新設定TriggerFunction
            NY4ABRule.PIN_TriggerFunctionRule(myPin, option);

            // 重新設定Toggle On Off
            NY4ABRule.PIN_ToggleOnOffRule(myPin, option);

            // 重新設定OKY.ResetOnOff
            NY4ABRule.PIN_OKYResetOnOffRule(myPin, Project);

            // 重設設定Level Sequential
            NY4ABRule.PIN_LevelSequentialRule(myPin, option);

            // 重新設定Edge Loop
            NY4ABRule.PIN_EdgeLoopRule(myPin, option);

            // 重新設定Loop On Off
            NY4ABRule.PIN_LoopOnOffRule(myPin, option);

            // 重新設定Loop End
            NY4ABRule.PIN_LoopEndRule(myPin, option);

            // 重新設定Debounce
            NY4ABRule.PIN_DebounceRule(myPin, option);

            // 重新設定Trigger Mode
            NY4ABRule.PIN_TriggerModeRule(myPin, option);

            // 重新設定Trigger Mode 2nd
            NY4ABRule.PIN_TriggerMode_2ndRule(myPin, option);

            // 重新設定語音Range
            foreach (var myItem in OptionFactory.GetPins<NY4Pin>(Project.Pins))
            {
                // Sentence ranges are redone for every NY4 pin, not only the one that changed.
                NY4ABRule.SentenceRangeRule(myItem.Value, Project, false);
            }

            // 重新設定OP語音
            NY4ABRule.SentenceRule(Project);

            // 重新設定2nd OP語音
            NY4ABRule.Sentence2ndRule(Project);

            // OKY步驟表
            NY4ABRule.OKYStepTableRule(Project);

            // OKY pins are reset again after the step table is rebuilt, but only when their select
            // is Enable and the key resolves to a pin.
            if (option.Oky1Select.Value == SwitchType.Enable && OptionFactory.TryGetPin<NY4Pin>(Project.Pins, option.Oky1Select.Key.Value, out var oky1))
            {
                NY4ABRule.PIN_OKYResetOnOffRule(oky1, Project);
            }
            if (option.Oky2Select.Value == SwitchType.Enable && OptionFactory.TryGetPin<NY4Pin>(Project.Pins, option.Oky2Select.Key.Value, out var oky2))
            {
                NY4ABRule.PIN_OKYResetOnOffRule(oky2, Project);
            }

            // 重新設定Output語音
            NY4ABRule.OutputSignalRule(Project.Sentences, myPin, Project);

            // 重新設定2nd Output語音
            NY4ABRule.OutputSignalRule(Project.Sentences_Page2, myPin, Project);
        }
    }
}
