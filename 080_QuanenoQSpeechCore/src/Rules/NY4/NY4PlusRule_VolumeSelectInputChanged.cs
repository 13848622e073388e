/*
 * Handles a change of the pin assigned to volume select. When volume select is enabled, it re-runs
 * the option rules and the full pin rule chain on the pin under ExValue. It then runs the IO mode
 * rule on the pin under Value, and the rest of the chain runs on that pin only if its IO mode is
 * Input. The Value pin's IO mode is then set to Input regardless. Nothing happens when volume
 * select is disabled.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    class NY4PlusRule_VolumeSelectInputChanged : AbstractRule<PinType>
    {
        public NY4PlusRule_VolumeSelectInputChanged(QSpeechProject project)
            : base(project)
        {
        }
        public override void Excuse()
        {
            NY4Option option = (NY4Option)this.Project.Option;
            // The switch is read from the project option, so a pin change while volume select is
            // off leaves both pins untouched.
            if (option.VolumeSelect.Value == SwitchType.Enable)
            {
                NY4PlusRule.OPTION_MotorRecover1Rule(this.Project.Chip.Value, option);
                NY4PlusRule.OPTION_MotorRecover2Rule(this.Project.Chip.Value, option);
                NY4PlusRule.OPTION_Oky1SelectRule(this.Project.Chip.Value, option);
                NY4PlusRule.OPTION_Oky2SelectRule(this.Project.Chip.Value, option);
                NY4PlusRule.OPTION_PauseResumeRule(this.Project.Chip.Value, option);
                NY4PlusRule.OPTION_TestModeRule(this.Project.Chip.Value, option);
                NY4PlusRule.OPTION_ModeSwitchRule(this.Project.Chip.Value, option);
                NY4PlusRule.OPTION_ResetRule(this.Project.Chip.Value, option);
                NY4PlusRule.OPTION_MatrixCombinationRule(this.Project.Chip.Value, option);

                // The pin under ExValue gets the whole chain, ending with the sentence range rule
                // (passed false) and the OKY step table rule.
                NY4Pin pin = (NY4Pin)this.Project.Pins[this.ExValue];
                NY4PlusRule.PIN_IOModeRule(this.Project.Chip.Value, pin, option, null);
                NY4PlusRule.PIN_TriggerModeRule(this.Project.Chip.Value, pin, option);
                NY4PlusRule.PIN_TriggerMode_2ndRule(this.Project.Chip.Value, pin, option);
                NY4PlusRule.PIN_DebounceRule(this.Project.Chip.Value, pin, option);
                NY4PlusRule.PIN_InputTypeRule(pin, option, this.Project);
                NY4PlusRule.PIN_ToggleOnOffRule(this.Project.Chip.Value, pin, option);
                NY4PlusRule.PIN_TriggerFunctionRule(this.Project.Chip.Value, pin, option);
                NY4PlusRule.PIN_OKYResetOnOffRule(pin, this.Project);
                NY4PlusRule.PIN_LevelSequentialRule(this.Project.Chip.Value, pin, option);
                NY4PlusRule.PIN_EdgeLoopRule(this.Project.Chip.Value, pin, option);
                NY4PlusRule.PIN_LoopOnOffRule(this.Project.Chip.Value, pin, option);
                NY4PlusRule.PIN_LoopEndRule(this.Project.Chip.Value, pin, option);
                NY4PlusRule.SentenceRangeRule(pin, this.Project, false);
                NY4PlusRule.OKYStepTableRule(this.Project);

                pin = (NY4Pin)this.Project.Pins[this.Value];
                NY4PlusRule.PIN_IOModeRule(this.Project.Chip.Value, pin, option, null);

                // IO is read after the IO mode rule has run, so the outcome depends on that rule.
                // If it leaves the pin as Input, the full chain follows; otherwise every rule from
                // trigger mode to step table is skipped for this pin.
                if (pin.IO.Value == PinIoModeType.Input)
                {
                    NY4PlusRule.PIN_TriggerModeRule(this.Project.Chip.Value, pin, option);
                    NY4PlusRule.PIN_TriggerMode_2ndRule(this.Project.Chip.Value, pin, option);
                    NY4PlusRule.PIN_DebounceRule(this.Project.Chip.Value, pin, option);
                    NY4PlusRule.PIN_InputTypeRule(pin, option, this.Project);
                    NY4PlusRule.PIN_ToggleOnOffRule(this.Project.Chip.Value, pin, option);
                    NY4PlusRule.PIN_TriggerFunctionRule(this.Project.Chip.Value, pin, option);
                    NY4PlusRule.PIN_OKYResetOnOffRule(pin, this.Project);
                    NY4PlusRule.PIN_LevelSequentialRule(this.Project.Chip.Value, pin, option);
                    NY4PlusRule.PIN_EdgeLoopRule(this.Project.Chip.Value, pin, option);
                    NY4PlusRule.PIN_LoopOnOffRule(this.Project.Chip.Value, pin, option);
                    NY4PlusRule.PIN_LoopEndRule(this.Project.Chip.Value, pin, option);
                    NY4PlusRule.SentenceRangeRule(pin, this.Project, false);
                    NY4PlusRule.OKYStepTableRule(this.Project);
                }
                // This assignment comes after the check, so the pin ends up as Input even when the
                // chain above was skipped, and no rule is re-run after it.
                pin.IO.Value = PinIoModeType.Input;
            }
        }
    }
}
