/*
 * Recalculates after one of the two motor-recover switches changes. Option is compared with
 * MotorRecover1 and MotorRecover2. The matching set runs its motor output, output pin, sensor
 * input, input pin, recover signal and time rules, and then the other set's top-level rule. Shared
 * option rules follow. After them, the recover input pin and then the recover output pin are run
 * through their pin rules. Next, the key pins of the one-key selects that are On get their reset
 * rule, and the step table closes the run. A pin lookup that fails ends the method early.
 */
#region

using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

#endregion

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    /// <summary>
    /// 马达恢复开关改变时，重新执行相关规则。 Re-run the related rules when a motor recover switch changes.
    /// </summary>
    internal class NY4BBRule_MotorRecoverChanged : AbstractRule<SwitchType>
    {
        /// <summary>
        /// 初始化 NY4BBRule_MotorRecoverChanged 类的新实例。 Initialize the new instance of NY4BBRule_MotorRecoverChanged class.
        /// </summary>
        /// <param name="project">工程文件。 Project File.</param>
        public NY4BBRule_MotorRecoverChanged(QSpeechProject project)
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

            // Only the block whose set equals Option runs its detailed rules. Each block ends with
            // the other set's rule, after its own set's values are applied.
            if (option.MotorRecover1.Equals(Option))
            {
                NY4BBRule.OPTION_MotorRecover1_MotorOutputRule(Project);
                NY4BBRule.OPTION_MotorRecover1_OutputPin_Rule(option);
                NY4BBRule.OPTION_MotorRecover1_SensorInputRule(Project);
                NY4BBRule.OPTION_MotorRecover1_InputPin_Rule(option);
                NY4BBRule.OPTION_MotorRecover1_RecoverSignalRule(option);
                NY4BBRule.OPTION_MotorRecover_TimeRule(option);
                NY4BBRule.OPTION_MotorRecover2Rule(option);
            }

            if (option.MotorRecover2.Equals(Option))
            {
                NY4BBRule.OPTION_MotorRecover2_MotorOutputRule(Project);
                NY4BBRule.OPTION_MotorRecover2_OutputPin_Rule(option);
                NY4BBRule.OPTION_MotorRecover2_SensorInputRule(Project);
                NY4BBRule.OPTION_MotorRecover2_InputPin_Rule(option);
                NY4BBRule.OPTION_MotorRecover2_RecoverSignalRule(option);
                NY4BBRule.OPTION_MotorRecover_TimeRule(option);
                NY4BBRule.OPTION_MotorRecover1Rule(option);
            }

            // These option rules run whichever recover set changed, even when Option matched
            // neither set.
            NY4BBRule.OPTION_Oky1SelectRule(option);
            NY4BBRule.OPTION_Oky2SelectRule(option);
            NY4BBRule.OPTION_ModeSwitchRule(option);
            NY4BBRule.OPTION_PauseResumeRule(option);
            NY4BBRule.OPTION_TestModeRule(option);
            NY4BBRule.OPTION_ResetRule(option);
            NY4BBRule.OPTION_MatrixCombinationRule(option);

            // The lookup always starts with MotorRecover1's input pin, even when MotorRecover2
            // changed. If that pin is missing, the method returns before the output-pin, one-key
            // and step-table rules.
            if (!OptionFactory.TryGetPin(Project.Pins, option.MotorRecover1.InputPin.Value, out NY4Pin pin)) return;

            // When MotorRecover2 is the changed set, pin is replaced by MotorRecover2's own input
            // pin. For example, if MotorRecover1's input resolves to pin A and MotorRecover2's to
            // pin B, the rules below run on B. If B is missing, the method returns.
            if (option.MotorRecover2.Equals(Option) &&
                !OptionFactory.TryGetPin(Project.Pins, option.MotorRecover2.InputPin.Value, out pin)) return;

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

            // The output pin uses the same two-step lookup as the input pin. Output pins get only
            // the IO mode, output type and sentence range rules.
            if (!OptionFactory.TryGetPin(Project.Pins, option.MotorRecover1.OutputPin.Value, out pin)) return;

            if (option.MotorRecover2.Equals(Option) &&
                !OptionFactory.TryGetPin(Project.Pins, option.MotorRecover2.OutputPin.Value, out pin)) return;

            NY4BBRule.PIN_IOModeRule(pin, option);
            NY4BBRule.PIN_OutputTypeRule(pin, Project);
            NY4BBRule.SentenceRangeRule(pin, Project);

            // A select that is On but whose key pin cannot be found is skipped without returning,
            // so the step table still runs.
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

            NY4BBRule.OKYStepTableRule(Project);

            #endregion
        }
    }
}
