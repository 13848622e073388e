/*
 * Re-runs the rules after a motor recover setting changes. this.Option tells which of
 * MotorRecover1 and MotorRecover2 changed. The matching block runs that recover's output, sensor,
 * pin, signal and time rules, then the other recover's rule. Next the option-level rules run for
 * either case. After that come the per-pin rules for the changed recover's input pin and output
 * pin. Last, the reset on/off rule runs for each Oky select key pin whose select is A. Pins are
 * looked up from MotorRecover1 first and replaced by MotorRecover2's pins when that one changed.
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
    /// 【タイミング】各Matorrecoverの変更時
    /// </remarks>
    class IxbeZoRule_MotorRecoverChanged :
        AbstractRule<SwitchType>
    {
        /// <summary>
        /// 【Initialize】
        /// </summary>
        /// <param name="project"></param>
        public IxbeZoRule_MotorRecoverChanged(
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

            // Equals compares the option that raised the change with each recover, so only the
            // block for the changed recover runs.
            if (option.MotorRecover1.Equals(this.Option))
            {
                IxbeZoRule.OPTION_MotorRecover1_MotorOutputRule(this.Project);
                IxbeZoRule.OPTION_MotorRecover1_OutputPin_Rule(this.Project.Chip.Value, option);
                IxbeZoRule.OPTION_MotorRecover1_SensorInputRule(this.Project);
                IxbeZoRule.OPTION_MotorRecover1_InputPin_Rule(this.Project.Chip.Value, option);
                IxbeZoRule.OPTION_MotorRecover1_RecoverSignalRule(option);
                // The time rule is shared by both recovers and takes only the option.
                IxbeZoRule.OPTION_MotorRecover_TimeRule(option);
                // The other recover's rule runs after this recover's settings are updated, so it
                // sees them.
                IxbeZoRule.OPTION_MotorRecover2Rule(this.Project.Chip.Value, option);
            }
            if (option.MotorRecover2.Equals(this.Option))
            {
                IxbeZoRule.OPTION_MotorRecover2_MotorOutputRule(this.Project);
                IxbeZoRule.OPTION_MotorRecover2_OutputPin_Rule(this.Project.Chip.Value, option);
                IxbeZoRule.OPTION_MotorRecover2_SensorInputRule(this.Project);
                IxbeZoRule.OPTION_MotorRecover2_InputPin_Rule(this.Project.Chip.Value, option);
                IxbeZoRule.OPTION_MotorRecover2_RecoverSignalRule(option);
                IxbeZoRule.OPTION_MotorRecover_TimeRule(option);
                IxbeZoRule.OPTION_MotorRecover1Rule(this.Project.Chip.Value, option);
            }

            // The option-level rules run whichever recover changed, because a recover change can
            // affect the select, switch, pause, test, reset, volume and matrix settings checked
            // here.
            IxbeZoRule.OPTION_Oky1SelectRule(this.Project.Chip.Value, option);
            IxbeZoRule.OPTION_Oky2SelectRule(this.Project.Chip.Value, option);
            IxbeZoRule.OPTION_ModeSwitchRule(this.Project.Chip.Value, option);
            IxbeZoRule.OPTION_PauseResumeRule(this.Project.Chip.Value, option);
            IxbeZoRule.OPTION_TestModeRule(this.Project.Chip.Value, option);
            IxbeZoRule.OPTION_ResetRule(this.Project.Chip.Value, option);
            IxbeZoRule.OPTION_VolumeSelectRule(this.Project.Chip.Value, option);
            IxbeZoRule.OPTION_MatrixCombinationRule(this.Project.Chip.Value, option);

            NY4Pin pin;
            // The input pin is taken from MotorRecover1 first. If that lookup fails, the method
            // returns here, including when MotorRecover2 was the one that changed.
            if (!OptionFactory.TryGetPin<NY4Pin>(
                this.Project.Pins,
                option.MotorRecover1.InputPin.Value,
                out pin))
                return;
            // When MotorRecover2 changed, its own input pin replaces MotorRecover1's. A failed
            // lookup ends the method.
            if (option.MotorRecover2.Equals(this.Option))
            {
                if (!OptionFactory.TryGetPin<NY4Pin>(
                    this.Project.Pins,
                    option.MotorRecover2.InputPin.Value,
                    out pin))
                    return;
            }
            // The input pin gets the full input-side rule set, starting with its IO mode, then the
            // sentence range and step table.
            IxbeZoRule.PIN_IOModeRule(this.Project.Chip.Value, pin, option, null);

            IxbeZoRule.PIN_TriggerModeRule(this.Project.Chip.Value, pin, option);
            IxbeZoRule.PIN_TriggerMode_2ndRule(this.Project.Chip.Value, pin, option);
            IxbeZoRule.PIN_DebounceRule(this.Project.Chip.Value, pin, option);
            IxbeZoRule.PIN_InputTypeRule(pin, option, this.Project);
            IxbeZoRule.PIN_ToggleOnOffRule(this.Project.Chip.Value, pin, option);
            IxbeZoRule.PIN_TriggerFunctionRule(this.Project.Chip.Value, pin, option);
            IxbeZoRule.PIN_OKYResetOnOffRule(pin, this.Project);
            IxbeZoRule.PIN_LevelSequentialRule(this.Project.Chip.Value, pin, option);
            IxbeZoRule.PIN_EdgeLoopRule(this.Project.Chip.Value, pin, option);
            IxbeZoRule.PIN_LoopOnOffRule(this.Project.Chip.Value, pin, option);
            IxbeZoRule.PIN_LoopEndRule(this.Project.Chip.Value, pin, option);
            IxbeZoRule.SentenceRangeRule(pin, this.Project, false);

            IxbeZoRule.OKYStepTableRule(this.Project);

            // The output pin is chosen the same way: MotorRecover1's pin first, replaced by
            // MotorRecover2's pin when that one changed. A missing pin ends the method.
            if (!OptionFactory.TryGetPin<NY4Pin>(
                this.Project.Pins,
                option.MotorRecover1.OutputPin.Value,
                out pin))
                return;
            if (option.MotorRecover2.Equals(this.Option))
            {
                if (!OptionFactory.TryGetPin<NY4Pin>(
                    this.Project.Pins,
                    option.MotorRecover2.OutputPin.Value,
                    out pin))
                    return;
            }
            // The output pin gets only the IO mode, output type and sentence range rules, and none
            // of the input trigger rules.
            IxbeZoRule.PIN_IOModeRule(this.Project.Chip.Value, pin, option, null);
            IxbeZoRule.PIN_OutputTypeRule(pin, this.Project);
            IxbeZoRule.SentenceRangeRule(pin, this.Project, false);
            IxbeZoRule.OKYStepTableRule(this.Project);

            // Only selects set to A have their key pin's reset on/off rule re-run. A missing key
            // pin is skipped without ending the method.
            if (option.Oky1Select.Value == SwitchType.A)
            {
                if (OptionFactory.TryGetPin(
                    this.Project.Pins,
                    option.Oky1Select.Key.Value,
                    out pin))
                    IxbeZoRule.PIN_OKYResetOnOffRule(pin, this.Project);
            }
            if (option.Oky2Select.Value == SwitchType.A)
            {
                if (OptionFactory.TryGetPin(
                    this.Project.Pins,
                    option.Oky2Select.Key.Value,
                    out pin))
                    IxbeZoRule.PIN_OKYResetOnOffRule(pin, this.Project);
            }
            // The step table is re-checked once more after the reset on/off rules.
            IxbeZoRule.OKYStepTableRule(this.Project);
        }
    }
}
