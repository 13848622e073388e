/*
 * After the Pause/Resume switch changes, resets its input and reruns the other option-level input
 * rules. It then rebuilds the PauseResume key pin with a subset of per-pin rules and its sentence
 * range. Last it refreshes the reset setting of enabled OKY pins.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    /// <summary>
    /// NY4 Pause/Resume作動規則
    /// </summary>
    internal class NY4ABRule_PauseResumeChanged : AbstractRule<SwitchType>
    {
        public NY4ABRule_PauseResumeChanged(QSpeechProject project)
            : base(project)
        {

        }
        public override void Excuse()
        {
            var option = (NY4Option)Project.Option;

            // 重設定PPP輸入
            NY4ABRule.OPTION_PauseResume_InputRule(Project);

            // 重設定OP輸入
            NY4ABRule.OPTION_MotorRecover1Rule(option);
            NY4ABRule.OPTION_Oky1SelectRule(option);
            NY4ABRule.OPTION_Oky2SelectRule(option);
            NY4ABRule.OPTION_ModeSwitchRule(option);
            NY4ABRule.OPTION_TestModeRule(option);
            NY4ABRule.OPTION_ResetRule(option);
            NY4ABRule.OPTION_MatrixCombinationRule(option);

            // If PauseResume.Key names no pin, the method returns here, which also skips the OKY
            // pin reset below.
            if (OptionFactory.TryGetPin<NY4Pin>(Project.Pins, option.PauseResume.Key.Value, out var pin) == false)
                return;

            // 重設定PIN
            NY4ABRule.PIN_IOModeRule(pin, option);
            // The key pin gets only the I/O, trigger, input type, toggle and loop on/off rules;
            // debounce, trigger function, level sequential, loop end and OKY reset are not applied
            // to it.
            NY4ABRule.PIN_TriggerModeRule(pin, option);
            NY4ABRule.PIN_TriggerMode_2ndRule(pin, option);
            NY4ABRule.PIN_InputTypeRule(pin, option, Project);
            NY4ABRule.PIN_ToggleOnOffRule(pin, option);
            NY4ABRule.PIN_EdgeLoopRule(pin, option);
            NY4ABRule.PIN_LoopOnOffRule(pin, option);

            //   語音Range
            NY4ABRule.SentenceRangeRule(pin, Project, false);

            // 設定OKY
            if (option.Oky1Select.Value == SwitchType.Enable && OptionFactory.TryGetPin<NY4Pin>(Project.Pins, option.Oky1Select.Key.Value, out var oky1))
            {
                NY4ABRule.PIN_OKYResetOnOffRule(oky1, Project);
            }
            if (option.Oky2Select.Value == SwitchType.Enable && OptionFactory.TryGetPin<NY4Pin>(Project.Pins, option.Oky2Select.Key.Value, out var oky2))
            {
                NY4ABRule.PIN_OKYResetOnOffRule(oky2, Project);
            }
        }
    }
}
