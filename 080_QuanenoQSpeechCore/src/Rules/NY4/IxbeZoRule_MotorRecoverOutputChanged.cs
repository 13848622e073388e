/*
 * Handles a change of the pin assigned as a motor recover's output. Excuse matches this.Option
 * against each recover's OutputPin. For the match, ChangedAction re-runs the output-side rules on
 * the previous pin (ExValue) and the new pin (Value), but only when that recover is A. ExcuteRules
 * then re-runs the option-level rules. Finally the same recover's input-pin rule runs, followed by
 * the other recover's rule.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using System;
using Quaneno.Bin.Core;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    /// <summary>
    /// 【Excuuse】Matorrecover変更による影響
    /// </summary>
    /// <remarks>
    /// 【タイミング】各output変更時
    /// </remarks>
    class IxbeZoRule_MotorRecoverOutputChanged :
        AbstractRule<PinType>
    {
        /// <summary>
        /// 【Initialize】
        /// </summary>
        /// <param name="project"></param>
        public IxbeZoRule_MotorRecoverOutputChanged(
            QSpeechProject project) :
            base(project)
        {
        }

        /// <summary>
        /// 【Excuse】ルールエンジンを実行します
        /// </summary>
        public override void Excuse()
        {
            // The cast assumes the project's option is an NY4Option.
            NY4Option option = (NY4Option)this.Project.Option;

            if (option.MotorRecover1.OutputPin.Equals(this.Option))
            {
                ChangedAction(option, option.MotorRecover1.Value);
                ExcuteRules(option);
                // After the output pin moves, the same recover's input pin rule is re-checked,
                // followed by the other recover's rule.
                IxbeZoRule.OPTION_MotorRecover1_InputPin_Rule(this.Project.Chip.Value, option);
                IxbeZoRule.OPTION_MotorRecover2Rule(this.Project.Chip.Value, option);
            }
            if (option.MotorRecover2.OutputPin.Equals(this.Option))
            {
                ChangedAction(option, option.MotorRecover2.Value);
                ExcuteRules(option);
                IxbeZoRule.OPTION_MotorRecover2_InputPin_Rule(this.Project.Chip.Value, option);
                IxbeZoRule.OPTION_MotorRecover1Rule(this.Project.Chip.Value, option);
            }
        }

        /// <summary>
        /// 【ExcuteRules】ルールエンジンを実行します
        /// </summary>
        private void ExcuteRules(
            NY4Option option)
        {
            // These option-level rules run whether or not the recover is A. VolumeSelectRule
            // appears at both the start and the end of the list.
            IxbeZoRule.OPTION_Oky1SelectRule(this.Project.Chip.Value, option);
            IxbeZoRule.OPTION_Oky2SelectRule(this.Project.Chip.Value, option);
            IxbeZoRule.OPTION_VolumeSelectRule(this.Project.Chip.Value, option);
            IxbeZoRule.OPTION_ModeSwitchRule(this.Project.Chip.Value, option);
            IxbeZoRule.OPTION_PauseResumeRule(this.Project.Chip.Value, option);
            IxbeZoRule.OPTION_TestModeRule(this.Project.Chip.Value, option);
            IxbeZoRule.OPTION_ResetRule(this.Project.Chip.Value, option);
            IxbeZoRule.OPTION_VolumeSelectRule(this.Project.Chip.Value, option);
            IxbeZoRule.OPTION_MatrixCombinationRule(this.Project.Chip.Value, option);
        }

        /// <summary>
        /// 【ChangedAction】Output変更時のActionルール
        /// </summary>
        private void ChangedAction(
            NY4Option option,
            SwitchType value)
        {
            // For a recover that is not A, no pin rules run.
            if (value != SwitchType.A)
                return;
            // 変更前
            NY4Pin pin;
            // The previous pin gets only the IO mode and output type rules, with no sentence range
            // or step table check. A missing pin skips this block.
            if (OptionFactory.TryGetPin<NY4Pin>(
                this.Project.Pins,
                this.ExValue,
                out pin))
            {
                IxbeZoRule.PIN_IOModeRule(this.Project.Chip.Value, pin, option, null);
                IxbeZoRule.PIN_OutputTypeRule(pin, this.Project);
            }

            // 変更後
            if (!OptionFactory.TryGetPin<NY4Pin>(
                this.Project.Pins,
                this.Value,
                out pin))
                return;

            // The new pin also gets the sentence range and step table checks. If Value names no
            // pin, the method has already returned.
            IxbeZoRule.PIN_IOModeRule(this.Project.Chip.Value, pin, option, null);
            IxbeZoRule.PIN_OutputTypeRule(pin, this.Project);
            IxbeZoRule.SentenceRangeRule(pin, this.Project, false);
            IxbeZoRule.OKYStepTableRule(this.Project);
        }
    }
}
