/*
 * Re-checks the rules when the pin used as the mode switch's input changes. ExValue holds the
 * previous pin and Value holds the new one. Nothing runs unless the mode switch is A. In that case
 * the option-level rules run first, then the old pin gets its full per-pin rule set. The new pin
 * is then forced to input and gets the same rules. The pins share the project's state, so the old
 * pin is re-evaluated before the new pin is set up.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.Bin.Core;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    /// <summary>
    /// 【Excuuse】Input変更による影響
    /// </summary>
    /// <remarks>
    /// 【タイミング】各ModeSWのInputpin変更時
    /// </remarks>
    class IxbeZoRule_ModeSwitchInputChanged :
        AbstractRule<PinType>
    {
        /// <summary>
        /// 【Initialize】
        /// </summary>
        /// <param name="project"></param>
        public IxbeZoRule_ModeSwitchInputChanged(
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

            // For any ModeSwitch value other than A, an input change has no effect and no rule
            // runs.
            if (option.ModeSwitch.Value == SwitchType.A)
            {
                // The option-level rules run before any pin rules, so the pin rules below work
                // against the updated option state.
                IxbeZoRule.OPTION_MotorRecover1Rule(this.Project.Chip.Value, option);
                IxbeZoRule.OPTION_MotorRecover2Rule(this.Project.Chip.Value, option);
                IxbeZoRule.OPTION_Oky1SelectRule(this.Project.Chip.Value, option);
                IxbeZoRule.OPTION_Oky2SelectRule(this.Project.Chip.Value, option);
                IxbeZoRule.OPTION_PauseResumeRule(this.Project.Chip.Value, option);
                IxbeZoRule.OPTION_TestModeRule(this.Project.Chip.Value, option);
                IxbeZoRule.OPTION_ResetRule(this.Project.Chip.Value, option);
                IxbeZoRule.OPTION_VolumeSelectRule(this.Project.Chip.Value, option);
                IxbeZoRule.OPTION_MatrixCombinationRule(this.Project.Chip.Value, option);

                NY4Pin modeSwitchPin;
                // If the old pin is not found, it is skipped and the new pin is still checked.
                if (OptionFactory.TryGetPin<NY4Pin>(
                    this.Project.Pins,
                    this.ExValue,
                    out modeSwitchPin))
                {
                    // The old pin's IO mode is settled first, before the trigger, debounce, input
                    // type, toggle and loop rules run on the same pin.
                    IxbeZoRule.PIN_IOModeRule(this.Project.Chip.Value, modeSwitchPin, option, null);

                    IxbeZoRule.PIN_TriggerModeRule(this.Project.Chip.Value, modeSwitchPin, option);
                    IxbeZoRule.PIN_TriggerMode_2ndRule(this.Project.Chip.Value, modeSwitchPin, option);
                    IxbeZoRule.PIN_DebounceRule(this.Project.Chip.Value, modeSwitchPin, option);
                    IxbeZoRule.PIN_InputTypeRule(modeSwitchPin, option, this.Project);

                    IxbeZoRule.PIN_ToggleOnOffRule(this.Project.Chip.Value, modeSwitchPin, option);
                    IxbeZoRule.PIN_TriggerFunctionRule(this.Project.Chip.Value, modeSwitchPin, option);
                    IxbeZoRule.PIN_OKYResetOnOffRule(modeSwitchPin, this.Project);
                    IxbeZoRule.PIN_LevelSequentialRule(this.Project.Chip.Value, modeSwitchPin, option);
                    IxbeZoRule.PIN_EdgeLoopRule(this.Project.Chip.Value, modeSwitchPin, option);
                    IxbeZoRule.PIN_LoopOnOffRule(this.Project.Chip.Value, modeSwitchPin, option);
                    IxbeZoRule.PIN_LoopEndRule(this.Project.Chip.Value, modeSwitchPin, option);
                    // The sentence range and step table are re-checked after the pin rules,
                    // because those rules may have changed the pin's settings.
                    IxbeZoRule.SentenceRangeRule(modeSwitchPin, this.Project, false);
                    IxbeZoRule.OKYStepTableRule(this.Project);
                }

                // 変更後
                if (!OptionFactory.TryGetPin<NY4Pin>(
                    this.Project.Pins,
                    this.Value,
                    out modeSwitchPin))
                    return;

                // This is reached only when Value names a pin; otherwise the method ended after
                // the old pin's rules. The mode rule runs first, and its result is then replaced
                // with input.
                IxbeZoRule.PIN_IOModeRule(this.Project.Chip.Value, modeSwitchPin, option, null);
                modeSwitchPin.IO.Value = PinIoModeType.Input;

                // The new pin is made an input first, so the input-only rules run even for a pin
                // the mode rule left as an output.
                if (modeSwitchPin.IO.Value == PinIoModeType.Input)
                {
                    // These are the same per-pin rules the old pin received. Here they run on a
                    // pin known to be an input.
                    IxbeZoRule.PIN_TriggerModeRule(this.Project.Chip.Value, modeSwitchPin, option);
                    IxbeZoRule.PIN_TriggerMode_2ndRule(this.Project.Chip.Value, modeSwitchPin, option);
                    IxbeZoRule.PIN_DebounceRule(this.Project.Chip.Value, modeSwitchPin, option);
                    IxbeZoRule.PIN_InputTypeRule(modeSwitchPin, option, this.Project);

                    IxbeZoRule.PIN_ToggleOnOffRule(this.Project.Chip.Value, modeSwitchPin, option);
                    IxbeZoRule.PIN_TriggerFunctionRule(this.Project.Chip.Value, modeSwitchPin, option);
                    IxbeZoRule.PIN_OKYResetOnOffRule(modeSwitchPin, this.Project);
                    IxbeZoRule.PIN_LevelSequentialRule(this.Project.Chip.Value, modeSwitchPin, option);
                    IxbeZoRule.PIN_EdgeLoopRule(this.Project.Chip.Value, modeSwitchPin, option);
                    IxbeZoRule.PIN_LoopOnOffRule(this.Project.Chip.Value, modeSwitchPin, option);
                    IxbeZoRule.PIN_LoopEndRule(this.Project.Chip.Value, modeSwitchPin, option);
                    // The range and step table are re-checked for the new pin after its trigger
                    // and loop settings have been updated.
                    IxbeZoRule.SentenceRangeRule(modeSwitchPin, this.Project, false);
                    IxbeZoRule.OKYStepTableRule(this.Project);
                }

                // Input is assigned again after all the rules, so the new pin ends as an input
                // whatever those rules did to its IO mode.
                modeSwitchPin.IO.Value = PinIoModeType.Input;
            }
        }
    }
}
