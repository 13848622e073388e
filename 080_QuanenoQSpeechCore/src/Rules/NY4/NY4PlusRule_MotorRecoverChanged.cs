
/*
 * Re-applies the NY4 rules after a motor recover option, MotorRecover1 or MotorRecover2, is
 * switched. The option that raised the change is found by comparing each one with this.Option. Its
 * output, sensor input, pin, signal and time rules run, then the other recover option's rule, then
 * the remaining option-level rules. After that, the changed option's input pin gets the full
 * per-pin input chain, and its output pin gets the IO mode, output type and sentence range rules.
 * Last, the pin of each OKY select option that is On gets its reset rule again, and the step table
 * is rebuilt.
 */
namespace Quaneno.QSpeech.Core.Rules.NY4
{
    class NY4PlusRule_MotorRecoverChanged : AbstractRule<Bin.Core.Options.SwitchType>
    {
        public NY4PlusRule_MotorRecoverChanged(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            var option = (this.Project.Option as NY4Option);

            // Each block ends with the other recover option's rule, so a change to one recover
            // option re-checks the other against it.
            if (option.MotorRecover1.Equals(this.Option))
            {
                NY4PlusRule.OPTION_MotorRecover1_MotorOutputRule(this.Project);
                NY4PlusRule.OPTION_MotorRecover1_OutputPin_Rule(this.Project.Chip.Value, option);
                NY4PlusRule.OPTION_MotorRecover1_SensorInputRule(this.Project);
                NY4PlusRule.OPTION_MotorRecover1_InputPin_Rule(this.Project.Chip.Value, option);
                NY4PlusRule.OPTION_MotorRecover1_RecoverSignalRule(option);
                NY4PlusRule.OPTION_MotorRecover_TimeRule(option);

                NY4PlusRule.OPTION_MotorRecover2Rule(this.Project.Chip.Value, option);
            }

            // OPTION_MotorRecover_TimeRule is shared by both blocks and gets the same option
            // object.
            if (option.MotorRecover2.Equals(this.Option))
            {
                NY4PlusRule.OPTION_MotorRecover2_MotorOutputRule(this.Project);
                NY4PlusRule.OPTION_MotorRecover2_OutputPin_Rule(this.Project.Chip.Value, option);
                NY4PlusRule.OPTION_MotorRecover2_SensorInputRule(this.Project);
                NY4PlusRule.OPTION_MotorRecover2_InputPin_Rule(this.Project.Chip.Value, option);
                NY4PlusRule.OPTION_MotorRecover2_RecoverSignalRule(option);
                NY4PlusRule.OPTION_MotorRecover_TimeRule(option);

                NY4PlusRule.OPTION_MotorRecover1Rule(this.Project.Chip.Value, option);
            }
            NY4PlusRule.OPTION_Oky1SelectRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_Oky2SelectRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_ModeSwitchRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_PauseResumeRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_TestModeRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_ResetRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_VolumeSelectRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_MatrixCombinationRule(this.Project.Chip.Value, option);

            // The pin defaults to MotorRecover1's input pin. It switches to MotorRecover2's only
            // when this.Option is MotorRecover2, so any other source leaves the MotorRecover1 pin.
            var pin = (this.Project.Pins[option.MotorRecover1.InputPin.Value] as NY4Pin);
            if (option.MotorRecover2.Equals(this.Option))
            {
                pin = (this.Project.Pins[option.MotorRecover2.InputPin.Value] as NY4Pin);
            }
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

            // The output pin gets no trigger or input rules: only its IO mode and output type,
            // then its sentence range.
            pin = (this.Project.Pins[option.MotorRecover1.OutputPin.Value] as NY4Pin);
            if (option.MotorRecover2.Equals(this.Option))
            {
                pin = (this.Project.Pins[option.MotorRecover2.OutputPin.Value] as NY4Pin);
            }

            NY4PlusRule.PIN_IOModeRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_OutputTypeRule(pin, this.Project);
            NY4PlusRule.SentenceRangeRule(pin, this.Project, false);
            NY4PlusRule.OKYStepTableRule(this.Project);
            // Both OKY select pins are re-checked after the output pin's rules. The step table
            // rule then runs once more, so it sees their results.
            if (option.Oky1Select.Value == Bin.Core.Options.SwitchType.On)
            {
                NY4PlusRule.PIN_OKYResetOnOffRule((this.Project.Pins[option.Oky1Select.Key.Value] as NY4Pin), this.Project);
            }
            if (option.Oky2Select.Value == Bin.Core.Options.SwitchType.On)
            {
                NY4PlusRule.PIN_OKYResetOnOffRule((this.Project.Pins[option.Oky2Select.Key.Value] as NY4Pin), this.Project);
            }
            NY4PlusRule.OKYStepTableRule(this.Project);
        }
    }
}
