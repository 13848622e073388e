/*
 * Recalculates after the input pin of a motor-recover set is reassigned. Excuse finds the set
 * whose InputPin equals Option and calls ChangedAction. When that set is On, ChangedAction re-runs
 * the input-side pin rules on the pin in ExValue and then on the pin in Value. Excuse then always
 * calls ExcuteRules for the shared option rules. After that it runs the set's output-pin rule and
 * the other set's top-level rule, in that order.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using System;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    /// <summary>
    /// 马达恢复的输入引脚改变时，重新执行相关规则。 Re-run the related rules when the input pin of a motor recover changes.
    /// </summary>
    internal class NY4BBRule_MotorRecoverInputChanged : AbstractRule<PinType>
    {
        /// <summary>
        /// 初始化 NY4BBRule_MotorRecoverInputChanged 类的新实例。 Initialize the new instance of NY4BBRule_MotorRecoverInputChanged class.
        /// </summary>
        /// <param name="project">工程文件。 Project File.</param>
        public NY4BBRule_MotorRecoverInputChanged(QSpeechProject project)
            : base(project)
        {
        }

        /// <summary>
        /// 执行计算相关参数 Excute
        /// </summary>
        public override void Excuse()
        {
            var option = Project.Option as NY4Option;
            // The two branches test MotorRecover1 and MotorRecover2 separately. Each branch runs
            // ChangedAction with that set's switch value before the option rules.
            if (option.MotorRecover1.InputPin.Equals(Option))
            {
                ChangedAction(option, option.MotorRecover1.Value);
                ExcuteRules(option);
                NY4BBRule.OPTION_MotorRecover1_OutputPin_Rule(option);
                NY4BBRule.OPTION_MotorRecover2Rule(option);
            }

            if (option.MotorRecover2.InputPin.Equals(Option))
            {
                ChangedAction(option, option.MotorRecover2.Value);
                ExcuteRules(option);
                NY4BBRule.OPTION_MotorRecover2_OutputPin_Rule(option);
                NY4BBRule.OPTION_MotorRecover1Rule(option);
            }
        }

        /// <summary>
        /// Runs the fixed list of option rules that can depend on which pins the recover sets hold.
        /// It is called after ChangedAction, so these rules see the pins as recalculated.
        /// </summary>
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

        /// <summary>
        /// Re-runs the per-pin input rules on both the pin held in ExValue and the pin held in
        /// Value. When the set's switch is not On, it returns at once, so only the option rules in
        /// Excuse run.
        /// </summary>
        private void ChangedAction(NY4Option option, SwitchType value)
        {
            if (value != SwitchType.On) return;

            // A missing ExValue pin is skipped, and the pin in Value is still processed.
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

            // A missing Value pin ends only ChangedAction. Excuse still goes on to ExcuteRules and
            // the remaining option rules.
            if (!OptionFactory.TryGetPin(Project.Pins, Value, out pin)) return;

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
    }
}
