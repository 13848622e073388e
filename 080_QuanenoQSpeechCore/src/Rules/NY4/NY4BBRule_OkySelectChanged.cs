using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using System;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    /// <summary>
    /// 一键选择开关改变时，重新执行相关规则。 Re-run the related rules when a one-key select switch changes.
    /// </summary>
    internal class NY4BBRule_OkySelectChanged : AbstractRule<SwitchType>
    {
        /// <summary>
        /// 初始化 NY4BBRule_OkySelectChanged 类的新实例。 Initialize the new instance of NY4BBRule_OkySelectChanged class.
        /// </summary>
        /// <param name="project">工程文件。 Project File.</param>
        public NY4BBRule_OkySelectChanged(QSpeechProject project)
            : base(project)
        {
        }

        /// <summary>
        /// 执行计算相关参数 Excute
        /// </summary>
        public override void Excuse()
        {
            var option = Project.Option as NY4Option;

            // Each select's input rule runs only for the switch that changed, and then the other
            // select is revalidated.
            if (option.Oky1Select.Equals(Option))
            {
                NY4BBRule.OPTION_Oky1Select_InputRule(Project);
            }

            if (option.Oky2Select.Equals(Option))
            {
                NY4BBRule.OPTION_Oky2Select_InputRule(Project);
            }

            if (option.Oky2Select.Equals(Option))
                NY4BBRule.OPTION_Oky1SelectRule(option);
            if (option.Oky1Select.Equals(Option))
                NY4BBRule.OPTION_Oky2SelectRule(option);

            // The shared options are revalidated because a one-key select can claim pins they
            // would use.
            NY4BBRule.OPTION_MotorRecover1Rule(option);
            NY4BBRule.OPTION_MotorRecover2Rule(option);
            NY4BBRule.OPTION_ModeSwitchRule(option);
            NY4BBRule.OPTION_PauseResumeRule(option);
            NY4BBRule.OPTION_TestModeRule(option);
            NY4BBRule.OPTION_ResetRule(option);
            NY4BBRule.OPTION_MatrixCombinationRule(option);
            NY4BBRule.OPTION_TableRandomRule(option);

            // The key pin of the select that changed is used. A missing pin skips the remaining
            // rules, including sentences and the step table.
            if (!OptionFactory.TryGetPin(Project.Pins, option.Oky2Select.Equals(Option) ? option.Oky2Select.Key.Value : option.Oky1Select.Key.Value, out NY4Pin pin)) return;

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
            NY4BBRule.POPRangeRule(Project);
            // This overload also receives Project.RuleEnable.
            NY4BBRule.SentenceRangeRule(pin, Project, Project.RuleEnable);

            // Sentence and step-table rules run last, after the pin's range is set.
            NY4BBRule.SentenceRule(Project);
            NY4BBRule.Sentence2ndRule(Project);
            NY4BBRule.OKYStepTableRule(Project);
        }
    }
}
