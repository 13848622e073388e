/*
 * Recomputes settings when the OKY1 or OKY2 select is toggled, with Option telling which one. The
 * matching select's input rule runs first. Then come the other select's rule, the remaining
 * option-level input rules and table random. One key pin is then rebuilt with the full per-pin
 * rule set. POP range, its sentence range, both OP sentence pages and the OKY step table follow.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    /// <summary>
    /// OKY Switch作動開關規則
    /// </summary>
    internal class NY4ABRule_OkySelectChanged : AbstractRule<SwitchType>
    {
        public NY4ABRule_OkySelectChanged(QSpeechProject project)
            : base(project)
        {

        }
        public override void Excuse()
        {
            var option = (NY4Option)Project.Option;
            if (option.Oky1Select.Equals(Option) == true)
                NY4ABRule.OPTION_Oky1Select_InputRule(Project);
            if (option.Oky2Select.Equals(Option) == true)
                NY4ABRule.OPTION_Oky2Select_InputRule(Project);

            // 重設定作動輸入
            if (option.Oky2Select.Equals(Option) == true)
                NY4ABRule.OPTION_Oky1SelectRule(option);
            if (option.Oky1Select.Equals(Option) == true)
                NY4ABRule.OPTION_Oky2SelectRule(option);
            NY4ABRule.OPTION_MotorRecover1Rule(option);
            NY4ABRule.OPTION_ModeSwitchRule(option);
            NY4ABRule.OPTION_PauseResumeRule(option);
            NY4ABRule.OPTION_TestModeRule(option);
            NY4ABRule.OPTION_ResetRule(option);
            NY4ABRule.OPTION_MatrixCombinationRule(option);

            // 重設定開啟的輸入
            NY4ABRule.OPTION_TableRandomRule(option);

            // Returns only when OKY1's key has no pin and the change was not to OKY2; for an OKY2
            // change this lookup's result is discarded.
            if (OptionFactory.TryGetPin<NY4Pin>(Project.Pins, option.Oky1Select.Key.Value, out var pin1) == false
                && option.Oky2Select.Equals(Option) == false)
                return;
            if (option.Oky2Select.Equals(Option) == true)
            {
                // For an OKY2 change pin1 is replaced by the pin of OKY2's key, or the method
                // returns if that key has no pin.
                if (OptionFactory.TryGetPin<NY4Pin>(Project.Pins, option.Oky2Select.Key.Value, out pin1) == false)
                    return;
            }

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
            
            // 重設定POP Range
            NY4ABRule.POPRangeRule(Project);

            //   語音Range
            NY4ABRule.SentenceRangeRule(pin1, Project, Project.RuleEnable);

            // 重新設定OP語音
            NY4ABRule.SentenceRule(Project);

            // 重新設定2nd OP語音
            NY4ABRule.Sentence2ndRule(Project);

            // OKY步驟表
            NY4ABRule.OKYStepTableRule(Project);
        }
    }
}
