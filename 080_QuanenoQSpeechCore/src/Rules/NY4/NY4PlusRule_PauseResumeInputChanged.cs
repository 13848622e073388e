/*
 * Handles a change of the pin assigned to pause/resume. When pause/resume is enabled, it re-runs
 * the option rules and then the full pin rule chain, first on the pin under ExValue and then on
 * the pin under Value. Each chain ends with the sentence range and OKY step table rules. When
 * pause/resume is disabled, the change is ignored.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    class NY4PlusRule_PauseResumeInputChanged : AbstractRule<PinType>
    {
        public NY4PlusRule_PauseResumeInputChanged(QSpeechProject project)
            : base(project)
        {
        }
        public override void Excuse()
        {
            NY4Option option = (NY4Option)this.Project.Option;
            // The switch is read from the project option, not from this rule's own Value, which
            // here names a pin.
            if (option.PauseResume.Value == SwitchType.Enable)
            {
                // The option rules run before either pin is touched; the pause/resume option rule
                // itself is left out of this list.
                NY4PlusRule.OPTION_MotorRecover1Rule(this.Project.Chip.Value, option);
                NY4PlusRule.OPTION_MotorRecover2Rule(this.Project.Chip.Value, option);
                NY4PlusRule.OPTION_Oky1SelectRule(this.Project.Chip.Value, option);
                NY4PlusRule.OPTION_Oky2SelectRule(this.Project.Chip.Value, option);
                NY4PlusRule.OPTION_ModeSwitchRule(this.Project.Chip.Value, option);
                NY4PlusRule.OPTION_TestModeRule(this.Project.Chip.Value, option);
                NY4PlusRule.OPTION_ResetRule(this.Project.Chip.Value, option);
                NY4PlusRule.OPTION_VolumeSelectRule(this.Project.Chip.Value, option);
                NY4PlusRule.OPTION_MatrixCombinationRule(this.Project.Chip.Value, option);
                

                // The pin under ExValue is processed before the one under Value, so the rules for
                // the Value pin run against whatever the first pass left in the project.
                NY4Pin pin = (NY4Pin)this.Project.Pins[this.ExValue];
                NY4PlusRule.PIN_IOModeRule(this.Project.Chip.Value, pin, option, null);
                NY4PlusRule.PIN_TriggerModeRule(this.Project.Chip.Value, pin, option);
                NY4PlusRule.PIN_TriggerMode_2ndRule(this.Project.Chip.Value, pin, option);
                // Debounce runs right after the trigger mode rules and before the input type rule,
                // an order that both pin passes share.
                NY4PlusRule.PIN_DebounceRule(this.Project.Chip.Value, pin, option);
                NY4PlusRule.PIN_InputTypeRule(pin, option, this.Project);
                NY4PlusRule.PIN_ToggleOnOffRule(this.Project.Chip.Value, pin, option);
                NY4PlusRule.PIN_TriggerFunctionRule(this.Project.Chip.Value, pin, option);
                NY4PlusRule.PIN_OKYResetOnOffRule(pin, this.Project);
                NY4PlusRule.PIN_LevelSequentialRule(this.Project.Chip.Value, pin, option);
                NY4PlusRule.PIN_EdgeLoopRule(this.Project.Chip.Value, pin, option);
                NY4PlusRule.PIN_LoopOnOffRule(this.Project.Chip.Value, pin, option);
                NY4PlusRule.PIN_LoopEndRule(this.Project.Chip.Value, pin, option);
                // The sentence range flag is false here, not the project's RuleEnable.
                NY4PlusRule.SentenceRangeRule(pin, this.Project, false);
                NY4PlusRule.OKYStepTableRule(this.Project);

                // The same chain repeats for the pin under Value. Unlike the switch-change
                // handler, no OKY reset rule is run on the OKY select pins afterwards.
                pin = (NY4Pin)this.Project.Pins[this.Value];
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

            }
        }
    }
}
