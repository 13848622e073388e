/*
 * Recalculates after the key pin of a one-key select is reassigned. Excuse acts only when the
 * select whose Key equals Option is On. ChangedAction re-runs the full per-pin rule set on the
 * pins held in ExValue and Value, then the option rules. Excuse then runs the other select's rule.
 * A select that is Off leaves everything unchanged.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using System;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    /// <summary>
    /// 一键选择的输入引脚改变时，重新执行相关规则。 Re-run the related rules when the input pin of a one-key select changes.
    /// </summary>
    internal class NY4BBRule_OkySelectInputChanged : AbstractRule<PinType>
    {
        public NY4BBRule_OkySelectInputChanged(QSpeechProject project)
            : base(project)
        {
        }

        public override void Excuse()
        {
            var option = Project.Option as NY4Option;

            // Both the key match and the On state are required, so changing the key of an Off
            // select triggers no rule at all.
            if (option.Oky1Select.Key.Equals(Option) && option.Oky1Select.Value == SwitchType.On)
            {
                ChangedAction(option);
                // The other select's rule runs after ChangedAction, so it sees both pins already
                // recalculated.
                NY4BBRule.OPTION_Oky2SelectRule(option);
            }

            if (option.Oky2Select.Key.Equals(Option) && option.Oky2Select.Value == SwitchType.On)
            {
                ChangedAction(option);
                NY4BBRule.OPTION_Oky1SelectRule(option);
            }
        }

        private void ChangedAction(NY4Option option)
        {
            // The old key pin (ExValue) is recalculated first; if it is missing, only the new
            // pin and the option rules run.
            if (OptionFactory.TryGetPin(Project.Pins, ExValue, out NY4Pin pin))
            {
                NY4BBRule.PIN_IOModeRule(pin, option);

                NY4BBRule.PIN_TriggerModeRule(pin, option);
                NY4BBRule.PIN_TriggerMode_2ndRule(pin, option);

                NY4BBRule.PIN_ToggleOnOffRule(pin, option);
                NY4BBRule.PIN_TriggerFunctionRule(pin, option);
                NY4BBRule.PIN_OKYResetOnOffRule(pin, Project);
                NY4BBRule.PIN_LevelSequentialRule(pin, option);
                NY4BBRule.PIN_EdgeLoopRule(pin, option);
                NY4BBRule.PIN_LoopOnOffRule(pin, option);
                NY4BBRule.PIN_LoopEndRule(pin, option);
                NY4BBRule.PIN_InputTypeRule(pin, option, Project);
                // Both the input type and the output type rules run on the pin, so whatever IO
                // mode the pin ends with, its type values are recalculated.
                NY4BBRule.PIN_OutputTypeRule(pin, Project);
                NY4BBRule.PIN_DebounceRule(pin, option);
                // SentenceRangeRule gets Project.RuleEnable as a third argument here, unlike the
                // two-argument calls in the motor-recover rules.
                NY4BBRule.SentenceRangeRule(pin, Project, Project.RuleEnable);
            }

            // If the Value pin is missing, the method returns before the option rules below, so
            // the motor-recover, mode switch, test mode, reset, pause/resume and matrix rules do
            // not run.
            if (!OptionFactory.TryGetPin(Project.Pins, Value, out pin)) return;

            NY4BBRule.PIN_IOModeRule(pin, option);

            NY4BBRule.PIN_TriggerModeRule(pin, option);
            NY4BBRule.PIN_TriggerMode_2ndRule(pin, option);

            NY4BBRule.PIN_ToggleOnOffRule(pin, option);
            NY4BBRule.PIN_TriggerFunctionRule(pin, option);
            NY4BBRule.PIN_OKYResetOnOffRule(pin, Project);
            NY4BBRule.PIN_LevelSequentialRule(pin, option);
            NY4BBRule.PIN_EdgeLoopRule(pin, option);
            NY4BBRule.PIN_LoopOnOffRule(pin, option);
            NY4BBRule.PIN_LoopEndRule(pin, option);
            NY4BBRule.PIN_InputTypeRule(pin, option, Project);
            NY4BBRule.PIN_OutputTypeRule(pin, Project);
            NY4BBRule.PIN_DebounceRule(pin, option);
            NY4BBRule.SentenceRangeRule(pin, Project, Project.RuleEnable);

            // The option rules run last, after both pins are settled.
            NY4BBRule.OPTION_MotorRecover1Rule(option);
            NY4BBRule.OPTION_MotorRecover2Rule(option);
            NY4BBRule.OPTION_ModeSwitchRule(option);
            NY4BBRule.OPTION_TestModeRule(option);
            NY4BBRule.OPTION_ResetRule(option);
            NY4BBRule.OPTION_PauseResumeRule(option);
            NY4BBRule.OPTION_MatrixCombinationRule(option);
        }
    }
}
