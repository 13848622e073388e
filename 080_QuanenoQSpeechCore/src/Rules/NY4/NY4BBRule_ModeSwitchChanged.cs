/*
 * Recalculates the NY4 settings after the mode switch is turned on or off. The pin named by the
 * mode switch's key has its IO mode set first, and then every NY4 pin runs the full per-pin rule
 * set. After that come the option-level rules, the second-page sentence and step-table rules, and
 * the power-on rules. The project's option must be an NY4Option: otherwise option is null and the
 * first member access throws. If the key pin does not resolve, nothing is recalculated.
 */
#region

using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

#endregion

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    /// <summary>
    /// 模式切换开关改变时，重新执行相关规则。 Re-run the related rules when the mode switch changes.
    /// </summary>
    internal class NY4BBRule_ModeSwitchChanged : AbstractRule<SwitchType>
    {
        /// <summary>
        /// 初始化 NY4BBRule_ModeSwitchChanged 类的新实例。 Initialize the new instance of NY4BBRule_ModeSwitchChanged class.
        /// </summary>
        /// <param name="project">工程文件。 Project File.</param>
        public NY4BBRule_ModeSwitchChanged(QSpeechProject project)
            : base(project)
        {
        }

        /// <summary>
        /// 执行计算相关参数 Excute
        /// </summary>
        public override void Excuse()
        {
            var option = Project.Option as NY4Option;
            NY4Pin nowPin;

            // The key pin comes from option.ModeSwitch.Key. If it cannot be found, the method
            // returns before any rule runs, so the other pins keep their old values.
            if (!OptionFactory.TryGetPin(Project.Pins, option.ModeSwitch.Key.Value, out nowPin)) return;

            #region Rules

            // The IO mode rule runs before the forced assignment below. When the switch is On, the
            // Input value set next is what stays. When it is Off, the pin keeps whatever mode this
            // rule chose.
            NY4BBRule.PIN_IOModeRule(nowPin, option);

            if (Value == SwitchType.On)
            {
                nowPin.IO.Value = PinIoModeType.Input;
            }

            // Each pin is visited, not only the key pin, so each one's trigger, loop and sentence
            // values are worked out against the pin modes that now apply.
            foreach (var item in OptionFactory.GetPins<NY4Pin>(Project.Pins))
            {
                NY4BBRule.SentenceRangeRule(item.Value, Project);
                NY4BBRule.PIN_TriggerModeRule(item.Value, option);
                NY4BBRule.PIN_TriggerMode_2ndRule(item.Value, option);
                NY4BBRule.PIN_TriggerFunctionRule(item.Value, option);
                NY4BBRule.PIN_OKYResetOnOffRule(item.Value, Project);
                NY4BBRule.PIN_LevelSequentialRule(item.Value, option);
                NY4BBRule.PIN_DebounceRule(item.Value, option);
                NY4BBRule.PIN_InputTypeRule(item.Value, option, Project);
                NY4BBRule.PIN_ToggleOnOffRule(item.Value, option);
                NY4BBRule.PIN_EdgeLoopRule(item.Value, option);
                NY4BBRule.PIN_LoopOnOffRule(item.Value, option);
                NY4BBRule.PIN_LoopEndRule(item.Value, option);
            }

            // The option-level rules run after all the pin rules, so they see the pins' updated
            // state. The power-on rules and the POP range rule close the sequence.
            NY4BBRule.OPTION_ModeSwitch_InputRule(Project);
            NY4BBRule.OPTION_MotorRecover1Rule(option);
            NY4BBRule.OPTION_MotorRecover2Rule(option);
            NY4BBRule.OPTION_Oky1SelectRule(option);
            NY4BBRule.OPTION_Oky2SelectRule(option);
            NY4BBRule.OPTION_PauseResumeRule(option);
            NY4BBRule.OPTION_TestModeRule(option);
            NY4BBRule.OPTION_ResetRule(option);
            NY4BBRule.OPTION_MatrixCombinationRule(option);
            NY4BBRule.Sentence2ndRule(Project);
            NY4BBRule.OKYStepTableRule(Project);
            NY4BBRule.OPTION_PowerOnPlay_2ndRule(option);
            NY4BBRule.OPTION_PowerOnLoop_2ndRule(option);
            NY4BBRule.OPTION_POPInterrupt_2ndRule(option);
            NY4BBRule.POPRangeRule(Project);

            #endregion
        }
    }
}
