/*
 * Recalculates after the output pin of a motor-recover set is reassigned. Excuse mirrors the
 * input-pin case: ChangedAction, then the shared option rules in ExcuteRules, then the set's
 * input-pin rule and the other set's top-level rule. Here ChangedAction applies only output-side
 * rules to the pins held in ExValue and Value.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using System;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    /// <summary>
    /// 马达恢复的输出引脚改变时，重新执行相关规则。 Re-run the related rules when the output pin of a motor recover changes.
    /// </summary>
    internal class NY4BBRule_MotorRecoverOutputChanged : AbstractRule<PinType>
    {
        /// <summary>
        /// 初始化 NY4BBRule_MotorRecoverOutputChanged 类的新实例。 Initialize the new instance of NY4BBRule_MotorRecoverOutputChanged class.
        /// </summary>
        /// <param name="project">工程文件。 Project File.</param>
        public NY4BBRule_MotorRecoverOutputChanged(QSpeechProject project)
            : base(project)
        {
        }

        /// <summary>
        /// 执行计算相关参数 Excute
        /// </summary>
        public override void Excuse()
        {
            var option = Project.Option as NY4Option;
            // Each set is matched on its OutputPin. Option rules run in a matched branch even when
            // ChangedAction returned early.
            if (option.MotorRecover1.OutputPin.Equals(Option))
            {
                ChangedAction(option, option.MotorRecover1.Value);
                ExcuteRules(option);
                NY4BBRule.OPTION_MotorRecover1_InputPin_Rule(option);
                NY4BBRule.OPTION_MotorRecover2Rule(option);
            }

            if (option.MotorRecover2.OutputPin.Equals(Option))
            {
                ChangedAction(option, option.MotorRecover2.Value);
                ExcuteRules(option);
                NY4BBRule.OPTION_MotorRecover2_InputPin_Rule(option);
                NY4BBRule.OPTION_MotorRecover1Rule(option);
            }
        }

        private void ExcuteRules(NY4Option option)
        {
            NY4BBRule.OPTION_Oky1SelectRule(option);
            NY4BBRule.OPTION_Oky2SelectRule(option);
            NY4BBRule.OPTION_ModeSwitchRule(option);
            NY4BBRule.OPTION_PauseResumeRule(option);
            NY4BBRule.OPTION_TestModeRule(option);
            NY4BBRule.OPTION_ResetRule(option);
            NY4BBRule.OPTION_MatrixCombinationRule(option);
        }

        private void ChangedAction(NY4Option option, SwitchType value)
        {
            // For a set that is Off, the pins are left as they are and only the option rules run.
            if (value != SwitchType.On) return;

            // The ExValue pin gets the IO mode and output type rules but not the sentence range
            // rule. The Value pin below gets all three.
            if (OptionFactory.TryGetPin(Project.Pins, ExValue, out NY4Pin pin))
            {
                NY4BBRule.PIN_IOModeRule(pin, option);
                NY4BBRule.PIN_OutputTypeRule(pin, Project);
            }

            // If the Value pin is missing, only the rest of ChangedAction is skipped.
            if (!OptionFactory.TryGetPin(Project.Pins, Value, out pin)) return;

            NY4BBRule.PIN_IOModeRule(pin, option);
            NY4BBRule.PIN_OutputTypeRule(pin, Project);
            NY4BBRule.SentenceRangeRule(pin, Project);
        }
    }
}
