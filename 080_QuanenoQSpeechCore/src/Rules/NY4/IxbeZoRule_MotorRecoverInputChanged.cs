/*
 * Handles a change of the pin assigned as a motor recover's input. Excuse matches this.Option
 * against each recover's InputPin. For the match, ChangedAction re-runs the per-pin rules on the
 * previous pin (ExValue) and the new pin (Value), but only when that recover is A. ExcuteRules
 * then re-runs the option-level rules. Finally the same recover's output-pin rule runs, followed
 * by the other recover's rule.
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
    /// 【タイミング】各Input変更時
    /// </remarks>
    class IxbeZoRule_MotorRecoverInputChanged :
        AbstractRule<PinType>
    {
        /// <summary>
        /// 【Initialize】
        /// </summary>
        /// <param name="project"></param>
        public IxbeZoRule_MotorRecoverInputChanged(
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

            if (option.MotorRecover1.InputPin.Equals(this.Option))
            {
                // The recover's own switch value is passed in, not the pin, so ChangedAction can
                // skip the pin rules for a recover that is not A.
                ChangedAction(option, option.MotorRecover1.Value);
                ExcuteRules(option);
                // After the input pin moves, the same recover's output pin rule is re-checked,
                // followed by the other recover's rule.
                IxbeZoRule.OPTION_MotorRecover1_OutputPin_Rule(this.Project.Chip.Value, option);
                IxbeZoRule.OPTION_MotorRecover2Rule(this.Project.Chip.Value, option);
            }
            if (option.MotorRecover2.InputPin.Equals(this.Option))
            {
                ChangedAction(option, option.MotorRecover2.Value);
                ExcuteRules(option);
                IxbeZoRule.OPTION_MotorRecover2_OutputPin_Rule(this.Project.Chip.Value, option);
                IxbeZoRule.OPTION_MotorRecover1Rule(this.Project.Chip.Value, option);
            }
        }

        /// <summary>
        /// 【ExcuteRules】ルールエンジンを実行します
        /// </summary>
        private void ExcuteRules(
            NY4Option option)
        {
            // These option-level rules run whether or not ChangedAction ran its pin rules.
            // VolumeSelectRule runs both at the start and at the end of the list.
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
        /// 【ChangedAction】Input変更時のActionルール
        /// </summary>
        private void ChangedAction(
            NY4Option option,
            SwitchType value)
        {
            // When the recover is not A, no pin rules run. The caller still runs the option-level
            // rules afterwards.
            if (value != SwitchType.A)
                return;
            // 変更前
            NY4Pin pin1;
            // If the old pin is not found, only the old-pin rules are skipped.
            if (OptionFactory.TryGetPin<NY4Pin>(
                this.Project.Pins,
                this.ExValue,
                out pin1))
            {
                // The previous pin is re-evaluated with the full input rule set. If ExValue names
                // no pin, this block is skipped and the new pin is still handled.
                IxbeZoRule.PIN_IOModeRule(this.Project.Chip.Value, pin1, option, null);

                IxbeZoRule.PIN_TriggerModeRule(this.Project.Chip.Value, pin1, option);
                IxbeZoRule.PIN_TriggerMode_2ndRule(this.Project.Chip.Value, pin1, option);
                IxbeZoRule.PIN_DebounceRule(this.Project.Chip.Value, pin1, option);
                IxbeZoRule.PIN_InputTypeRule(pin1, option, this.Project);
                IxbeZoRule.PIN_ToggleOnOffRule(this.Project.Chip.Value, pin1, option);
                IxbeZoRule.PIN_TriggerFunctionRule(this.Project.Chip.Value, pin1, option);
                IxbeZoRule.PIN_OKYResetOnOffRule(pin1, this.Project);
                IxbeZoRule.PIN_LevelSequentialRule(this.Project.Chip.Value, pin1, option);
                IxbeZoRule.PIN_EdgeLoopRule(this.Project.Chip.Value, pin1, option);
                IxbeZoRule.PIN_LoopOnOffRule(this.Project.Chip.Value, pin1, option);
                IxbeZoRule.PIN_LoopEndRule(this.Project.Chip.Value, pin1, option);
                IxbeZoRule.SentenceRangeRule(pin1, this.Project, false);
                IxbeZoRule.OKYStepTableRule(this.Project);
            }

            // 変更後
            NY4Pin pin2;
            // If the new pin is missing, the method returns with only the old pin re-checked.
            if (!OptionFactory.TryGetPin<NY4Pin>(
                this.Project.Pins,
                this.Value,
                out pin2))
                return;

            // Unlike the old-pin call, this passes the project as the last argument rather than
            // null.
            IxbeZoRule.PIN_IOModeRule(this.Project.Chip.Value, pin2, option, this.Project);

            IxbeZoRule.PIN_TriggerModeRule(this.Project.Chip.Value, pin2, option);
            IxbeZoRule.PIN_TriggerMode_2ndRule(this.Project.Chip.Value, pin2, option);
            IxbeZoRule.PIN_DebounceRule(this.Project.Chip.Value, pin2, option);
            IxbeZoRule.PIN_InputTypeRule(pin2, option, this.Project);
            IxbeZoRule.PIN_ToggleOnOffRule(this.Project.Chip.Value, pin2, option);
            IxbeZoRule.PIN_TriggerFunctionRule(this.Project.Chip.Value, pin2, option);
            IxbeZoRule.PIN_OKYResetOnOffRule(pin2, this.Project);
            IxbeZoRule.PIN_LevelSequentialRule(this.Project.Chip.Value, pin2, option);
            IxbeZoRule.PIN_EdgeLoopRule(this.Project.Chip.Value, pin2, option);
            IxbeZoRule.PIN_LoopOnOffRule(this.Project.Chip.Value, pin2, option);
            IxbeZoRule.PIN_LoopEndRule(this.Project.Chip.Value, pin2, option);
            // The range and step table are re-checked after the new pin's settings are updated.
            IxbeZoRule.SentenceRangeRule(pin2, this.Project, false);
            IxbeZoRule.OKYStepTableRule(this.Project);
        }
    }
}
