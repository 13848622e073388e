/*
 * Handles a change of the Motor Recover output pin in the same way as the input-pin handler. When
 * the changed option is MotorRecover1.OutputPin and Motor Recover is enabled, ChangedAction resets
 * the I/O mode and output type of the earlier and new pins. ExcuteRules then reruns the other
 * option-level input rules, and the input pin rule is reapplied last.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    /// <summary>
    /// Motor Recover輸出改變規則
    /// </summary>
    internal class NY4ABRule_MotorRecoverOutputChanged : AbstractRule<PinType>
    {
        public NY4ABRule_MotorRecoverOutputChanged(QSpeechProject project)
            : base(project)
        {

        }
        public override void Excuse()
        {
            var option = (NY4Option)Project.Option;
            if (option.MotorRecover1.OutputPin.Equals(Option) == true)
            {
                ChangedAction(option, option.MotorRecover1.Value);
                ExcuteRules(option);
                NY4ABRule.OPTION_MotorRecover1_InputPin_Rule(option);
            }
        }

        /// <summary>
        /// 更動後的反應動作
        /// </summary>
        private void ChangedAction(NY4Option option, SwitchType value)
        {
            if (value != SwitchType.Enable)
                return;

            // 重設定舊Pin
            if (OptionFactory.TryGetPin<NY4Pin>(Project.Pins, ExValue, out var oldPin))
            {
                NY4ABRule.PIN_IOModeRule(oldPin, option);
                NY4ABRule.PIN_OutputTypeRule(oldPin, Project);
            }

            // 重設新Pin
            if (OptionFactory.TryGetPin<NY4Pin>(Project.Pins, Value, out var newPin) == false)
                return;
            NY4ABRule.PIN_IOModeRule(newPin, option);
            NY4ABRule.PIN_OutputTypeRule(newPin, Project);

            //   語音Range
            NY4ABRule.SentenceRangeRule(newPin, Project, false);
        }

        /// <summary>
        /// 執行規則
        /// </summary>
        private void ExcuteRules(NY4Option option)
        {
            NY4ABRule.OPTION_Oky1SelectRule(option);
            NY4ABRule.OPTION_Oky2SelectRule(option);
            NY4ABRule.OPTION_ModeSwitchRule(option);
            NY4ABRule.OPTION_PauseResumeRule(option);
            NY4ABRule.OPTION_TestModeRule(option);
            NY4ABRule.OPTION_ResetRule(option);
            NY4ABRule.OPTION_MatrixCombinationRule(option);
        }
    }
}
