/*
 * Re-applies the NY4 rules after the input pin of a motor recover option is moved. Excuse compares
 * this.Option with each recover option's InputPin to find the one that changed. For that option,
 * ChangedAction re-checks the pins named by ExValue and by Value, and ExcuteRules runs the shared
 * option-level rules. Then the matching output pin rule and the other recover option's rule run.
 * ChangedAction does nothing when the recover option is not On, while the option rules run either
 * way.
 */
using Quaneno.Bin.Core.Options;


namespace Quaneno.QSpeech.Core.Rules.NY4
{
    class NY4PlusRule_MotorRecoverInputChanged : AbstractRule<PinType>
    {
        public NY4PlusRule_MotorRecoverInputChanged(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            var option = (this.Project.Option as NY4Option);

            if (option.MotorRecover1.InputPin.Equals(this.Option))
            {
                // The pin rules run before the option rules, so the option rules see the pins as
                // re-checked.
                ChangedAction(option, option.MotorRecover1.Value);
                ExcuteRules(option);
                NY4PlusRule.OPTION_MotorRecover1_OutputPin_Rule(this.Project.Chip.Value, option);
                // This runs after the option rules, so the other recover option is checked against
                // the state they leave.
                NY4PlusRule.OPTION_MotorRecover2Rule(this.Project.Chip.Value, option);
            }
            if (option.MotorRecover2.InputPin.Equals(this.Option))
            {
                ChangedAction(option, option.MotorRecover2.Value);
                ExcuteRules(option);
                NY4PlusRule.OPTION_MotorRecover2_OutputPin_Rule(this.Project.Chip.Value, option);
                NY4PlusRule.OPTION_MotorRecover1Rule(this.Project.Chip.Value, option);
            }
        }

        /// <summary>
        /// Runs the option-level rules other than the two motor recover rules, in a fixed order,
        /// with the same chip and option; Excuse adds the recover rules around it.
        /// </summary>
        private void ExcuteRules(NY4Option option)
        {
            NY4PlusRule.OPTION_Oky1SelectRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_Oky2SelectRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_VolumeSelectRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_ModeSwitchRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_PauseResumeRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_TestModeRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_ResetRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_VolumeSelectRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_MatrixCombinationRule(this.Project.Chip.Value, option);
        }

        private void ChangedAction(NY4Option option, SwitchType value)
        {
            // Any value other than On returns here, so moving the input pin while the option is
            // off leaves both pins unchecked by this method.
            if (value != SwitchType.On)
            {
                return;
            }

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

            pin = (this.Project.Pins[this.Value] as NY4Pin);
            // The pin named by Value goes through the IO mode rule overload that also takes the
            // project, unlike the ExValue pin; the rest of its chain matches.
            NY4PlusRule.PIN_IOModeRule(this.Project.Chip.Value, pin, option, this.Project);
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
    }
}
