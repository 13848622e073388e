/*
 * Moves the mode switch from one pin to another and re-applies the rules that the move touches.
 * Nothing happens unless the mode switch is On. When it is, the option-level rules run first. Next
 * comes the full per-pin rule chain on the pin named by ExValue, then the same chain on the pin
 * named by Value, which is forced to Input. Each pin chain closes with its sentence range check
 * and the step table rule, so the step table is rebuilt after each pin.
 */
using Quaneno.Bin.Core.Options;


namespace Quaneno.QSpeech.Core.Rules.NY4
{
    class NY4PlusRule_ModeSwitchInputChanged : AbstractRule<PinType>
    {
        public NY4PlusRule_ModeSwitchInputChanged(QSpeechProject project)
            : base(project)
        { }

        public override void Excuse()
        {
            var option = (this.Project.Option as NY4Option);

            // With the switch Off, changing its pin alters no pin or option here.
            if (option.ModeSwitch.Value == SwitchType.On)
            {
                // The option rules run before either pin chain, so the pin rules see the options
                // as those rules left them.
                NY4PlusRule.OPTION_MotorRecover1Rule(this.Project.Chip.Value, option);
                NY4PlusRule.OPTION_MotorRecover2Rule(this.Project.Chip.Value, option);
                NY4PlusRule.OPTION_Oky1SelectRule(this.Project.Chip.Value, option);
                NY4PlusRule.OPTION_Oky2SelectRule(this.Project.Chip.Value, option);
                NY4PlusRule.OPTION_PauseResumeRule(this.Project.Chip.Value, option);
                NY4PlusRule.OPTION_TestModeRule(this.Project.Chip.Value, option);
                NY4PlusRule.OPTION_ResetRule(this.Project.Chip.Value, option);
                NY4PlusRule.OPTION_VolumeSelectRule(this.Project.Chip.Value, option);
                NY4PlusRule.OPTION_MatrixCombinationRule(this.Project.Chip.Value, option);

                // The pin named by ExValue is re-checked with no forced mode, so the IO mode rule
                // alone decides what it becomes.
                var pin = (this.Project.Pins[this.ExValue] as NY4Pin);
                NY4PlusRule.PIN_IOModeRule(this.Project.Chip.Value, pin, option);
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

                // The pin named by Value gets the IO mode rule first. Its mode is then overwritten
                // with Input, so whatever that rule chose does not survive.
                pin = (this.Project.Pins[this.Value] as NY4Pin);
                NY4PlusRule.PIN_IOModeRule(this.Project.Chip.Value, pin, option);
                pin.IO.Value = PinIoModeType.Input;
                // The new pin is made an Input before the input check, so the trigger and range
                // rules run even for a pin that was an Output.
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
                // The new pin always ends as an Input.
                pin.IO.Value = PinIoModeType.Input;
            }
        }
    }
}
