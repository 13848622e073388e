/*
 * Recalculates after the pause/resume switch changes. The pause/resume input rule runs first, then
 * the other option rules. After that, the pause/resume key pin gets its IO, trigger, input type,
 * toggle and loop rules and its sentence range. Last, the key pins of the one-key selects that are
 * On run their reset rule. If the key pin is missing, the method returns before the pin and
 * one-key steps.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    /// <summary>
    ///  暂停/继续开关改变时，重新执行相关规则。 Re-run the related rules when the pause/resume switch changes.
    /// </summary>
    internal class NY4BBRule_PauseResumeChanged : AbstractRule<SwitchType>
    {
        /// <summary>
        /// 初始化 NY4BBRule_PauseResumeChanged 类的新实例。 Initialize the new instance of NY4BBRule_PauseResumeChanged class.
        /// </summary>
        /// <param name="project">工程文件。 Project File.</param>
        public NY4BBRule_PauseResumeChanged(QSpeechProject project)
            : base(project)
        {
        }

        /// <summary>
        /// 执行计算相关参数 Excute
        /// </summary>
        public override void Excuse()
        {
            var option = Project.Option as NY4Option;

            // The input rule runs before the other option rules, so they see the pause/resume
            // input as it now stands.
            NY4BBRule.OPTION_PauseResume_InputRule(Project);

            NY4BBRule.OPTION_MotorRecover1Rule(option);
            NY4BBRule.OPTION_MotorRecover2Rule(option);
            NY4BBRule.OPTION_Oky1SelectRule(option);
            NY4BBRule.OPTION_Oky2SelectRule(option);
            NY4BBRule.OPTION_ModeSwitchRule(option);
            NY4BBRule.OPTION_TestModeRule(option);
            NY4BBRule.OPTION_ResetRule(option);
            NY4BBRule.OPTION_MatrixCombinationRule(option);

            // The key pin comes from option.PauseResume.Key.
            if (!OptionFactory.TryGetPin(Project.Pins, option.PauseResume.Key.Value, out NY4Pin pin)) return;

            // Only part of the pin rule set runs here: the debounce, trigger function, one-key
            // reset, level sequential and loop end rules are not called for this pin.
            NY4BBRule.PIN_IOModeRule(pin, option);
            NY4BBRule.PIN_TriggerModeRule(pin, option);
            NY4BBRule.PIN_TriggerMode_2ndRule(pin, option);
            NY4BBRule.PIN_InputTypeRule(pin, option, Project);
            NY4BBRule.PIN_ToggleOnOffRule(pin, option);
            NY4BBRule.PIN_EdgeLoopRule(pin, option);
            NY4BBRule.PIN_LoopOnOffRule(pin, option);
            NY4BBRule.SentenceRangeRule(pin, Project);

            // The one-key reset rule runs on the select key pins rather than on the pause/resume
            // pin. A select that is On but has no resolvable key pin is skipped.
            if (option.Oky1Select.Value == SwitchType.On)
            {
                if (OptionFactory.TryGetPin(Project.Pins, option.Oky1Select.Key.Value, out NY4Pin outputPin))
                    NY4BBRule.PIN_OKYResetOnOffRule(outputPin, Project);
            }

            if (option.Oky2Select.Value == SwitchType.On)
            {
                if (OptionFactory.TryGetPin(Project.Pins, option.Oky2Select.Key.Value, out NY4Pin outputPin))
                    NY4BBRule.PIN_OKYResetOnOffRule(outputPin, Project);
            }
        }
    }
}
