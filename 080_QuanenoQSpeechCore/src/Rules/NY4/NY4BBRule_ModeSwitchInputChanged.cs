using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    /// <summary>
    /// 模式切换开关的输入引脚改变时，重新执行相关规则。 Re-run the related rules when the input pin of the mode switch changes.
    /// </summary>
    internal class NY4BBRule_ModeSwitchInputChanged : AbstractRule<PinType>
    {
        /// <summary>
        /// 初始化 NY4BBRule_ModeSwitchInputChanged 类的新实例。 Initialize the new instance of NY4BBRule_ModeSwitchInputChanged class.
        /// </summary>
        /// <param name="project">工程文件。 Project File.</param>
        public NY4BBRule_ModeSwitchInputChanged(QSpeechProject project)
            : base(project)
        {
        }

        /// <summary>
        /// 执行计算相关参数 Excute
        /// </summary>
        public override void Excuse()
        {
            var option = Project.Option as NY4Option;

            #region Rules

            // Everything is recalculated only while the mode switch is on; when it is off, a pin
            // change does nothing.
            if (option.ModeSwitch.Value == SwitchType.On)
            {
                NY4BBRule.OPTION_MotorRecover1Rule(option);
                NY4BBRule.OPTION_MotorRecover2Rule(option);
                NY4BBRule.OPTION_Oky1SelectRule(option);
                NY4BBRule.OPTION_Oky2SelectRule(option);
                NY4BBRule.OPTION_PauseResumeRule(option);
                NY4BBRule.OPTION_TestModeRule(option);
                NY4BBRule.OPTION_ResetRule(option);
                NY4BBRule.OPTION_MatrixCombinationRule(option);

                // ExValue is the pin previously used by the switch; it is recalculated as a freed
                // pin before the new pin is handled.
                if (OptionFactory.TryGetPin(Project.Pins, ExValue, out NY4Pin pin))
                {
                    NY4BBRule.PIN_IOModeRule(pin, option);
                    NY4BBRule.PIN_TriggerModeRule(pin, option);
                    NY4BBRule.PIN_TriggerMode_2ndRule(pin, option);
                    NY4BBRule.PIN_DebounceRule(pin, option);
                    NY4BBRule.PIN_InputTypeRule(pin, option, Project);
                    NY4BBRule.PIN_ToggleOnOffRule(pin, option);
                    NY4BBRule.PIN_TriggerFunctionRule(pin, option);
                    NY4BBRule.PIN_OKYResetOnOffRule(pin, Project);
                    NY4BBRule.PIN_LevelSequentialRule(pin, option);
                    NY4BBRule.PIN_EdgeLoopRule(pin, option);
                    NY4BBRule.PIN_LoopOnOffRule(pin, option);
                    NY4BBRule.PIN_LoopEndRule(pin, option);
                    NY4BBRule.SentenceRangeRule(pin, Project);
                }

                // 有可能切出来的口子为 IO Pin
                if (!OptionFactory.TryGetPin(Project.Pins, Value, out pin)) return;
                // The new pin's IO mode rule runs first, then the pin is forced to input before
                // the input check.
                NY4BBRule.PIN_IOModeRule(pin, option);
                pin.IO.Value = PinIoModeType.Input;

                // The pin is already input here, so the input rules run even for a pin that was
                // output.
                if (pin.IO.Value == PinIoModeType.Input)
                {
                    NY4BBRule.PIN_TriggerModeRule(pin, option);
                    NY4BBRule.PIN_TriggerMode_2ndRule(pin, option);
                    NY4BBRule.PIN_DebounceRule(pin, option);
                    NY4BBRule.PIN_InputTypeRule(pin, option, Project);
                    NY4BBRule.PIN_ToggleOnOffRule(pin, option);
                    NY4BBRule.PIN_TriggerFunctionRule(pin, option);
                    NY4BBRule.PIN_OKYResetOnOffRule(pin, Project);
                    NY4BBRule.PIN_LevelSequentialRule(pin, option);
                    NY4BBRule.PIN_EdgeLoopRule(pin, option);
                    NY4BBRule.PIN_LoopOnOffRule(pin, option);
                    NY4BBRule.PIN_LoopEndRule(pin, option);
                    NY4BBRule.SentenceRangeRule(pin, Project);
                }

                // The switch pin always ends as input, whatever mode the rules set.
                pin.IO.Value = PinIoModeType.Input;

                #endregion
            }
        }
    }
}
