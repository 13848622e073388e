
/*
 * Re-applies the NY4 rules after the output pin of a motor recover option is moved. Excuse picks
 * the recover option whose OutputPin equals this.Option and re-checks the pins named by ExValue
 * and Value through ChangedAction. It then runs the option-level rules, followed by the matching
 * input pin rule and the other recover option's rule. ChangedAction gives both pins only the IO
 * mode and output type rules, and only the Value pin gets a sentence range check and a step table
 * rebuild.
 */
namespace Quaneno.QSpeech.Core.Rules.NY4
{
    class NY4PlusRule_MotorRecoverOutputChanged : AbstractRule<Bin.Core.Options.PinType>
    {
        public NY4PlusRule_MotorRecoverOutputChanged(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            var option = (this.Project.Option as NY4Option);

            if (option.MotorRecover1.OutputPin.Equals(this.Option))
            {
                ChangedAction(option, option.MotorRecover1.Value);
                ExcuteRules(option);
                // The input pin rule runs after the output pin has moved, so it is checked against
                // the new output pin.
                NY4PlusRule.OPTION_MotorRecover1_InputPin_Rule(this.Project.Chip.Value, option);
                NY4PlusRule.OPTION_MotorRecover2Rule(this.Project.Chip.Value, option);
            }
            if (option.MotorRecover2.OutputPin.Equals(this.Option))
            {
                ChangedAction(option, option.MotorRecover2.Value);
                ExcuteRules(option);
                NY4PlusRule.OPTION_MotorRecover2_InputPin_Rule(this.Project.Chip.Value, option);
                NY4PlusRule.OPTION_MotorRecover1Rule(this.Project.Chip.Value, option);
            }
        }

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

        private void ChangedAction(NY4Option option, Bin.Core.Options.SwitchType value)
        {
            // When the recover option is not On, neither pin is re-checked, but Excuse still runs
            // the option rules.
            if (value != Bin.Core.Options.SwitchType.On)
            {
                return;
            }
            var pin = (this.Project.Pins[this.ExValue] as NY4Pin);
            NY4PlusRule.PIN_IOModeRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_OutputTypeRule(pin, this.Project);

            pin = (this.Project.Pins[this.Value] as NY4Pin);
            NY4PlusRule.PIN_IOModeRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_OutputTypeRule(pin, this.Project);
            NY4PlusRule.SentenceRangeRule(pin, this.Project, false);
            NY4PlusRule.OKYStepTableRule(this.Project);
        }
    }
}
