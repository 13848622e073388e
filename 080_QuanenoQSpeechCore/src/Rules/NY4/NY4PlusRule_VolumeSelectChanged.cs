/*
 * Handles the volume select switch being changed. The two volume select rules run first, then the
 * other option rules, then a partial pin rule chain on the pin assigned to volume select. Last,
 * the OKY reset rule runs on each enabled OKY select pin. The pin rules run whether volume select
 * is enabled or not.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    class NY4PlusRule_VolumeSelectChanged : AbstractRule<SwitchType>
    {
        public NY4PlusRule_VolumeSelectChanged(QSpeechProject project)
            : base(project)
        {
        }
        public override void Excuse()
        {
            NY4Option option = (NY4Option)this.Project.Option;
            // The input rule runs before the volume rule, and both run before any rule that reads
            // the chip and option.
            NY4PlusRule.OPTION_VolumeSelect_InputRule(this.Project);
            NY4PlusRule.OPTION_VolumeSelect_VolumeRule(this.Project);
            NY4PlusRule.OPTION_Oky1SelectRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_Oky2SelectRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_MotorRecover1Rule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_MotorRecover2Rule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_ModeSwitchRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_PauseResumeRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_TestModeRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_ResetRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_MatrixCombinationRule(this.Project.Chip.Value, option);

            // The pin is read from VolumeSelect.Key after the rules above have run. The debounce,
            // trigger function, level-sequential and loop end rules are not applied to it.
            NY4Pin pin = (NY4Pin)this.Project.Pins[option.VolumeSelect.Key.Value];
            NY4PlusRule.PIN_IOModeRule(this.Project.Chip.Value, pin, option, null);
            NY4PlusRule.PIN_TriggerModeRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_TriggerMode_2ndRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_InputTypeRule(pin, option, this.Project);
            NY4PlusRule.PIN_ToggleOnOffRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_EdgeLoopRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_LoopOnOffRule(this.Project.Chip.Value, pin, option);
            // The sentence range flag is false here, as in the pause/resume handler.
            NY4PlusRule.SentenceRangeRule(pin, this.Project, false);
            NY4PlusRule.OKYStepTableRule(this.Project);

            // Each enabled OKY select pin gets its reset rule independently, so both run when both
            // selects are enabled.
            if (option.Oky1Select.Value == SwitchType.Enable)
            {
                NY4PlusRule.PIN_OKYResetOnOffRule((NY4Pin)this.Project.Pins[option.Oky1Select.Key.Value], this.Project);
            }
            if (option.Oky2Select.Value == SwitchType.Enable)
            {
                NY4PlusRule.PIN_OKYResetOnOffRule((NY4Pin)this.Project.Pins[option.Oky2Select.Key.Value], this.Project);
            }
        }
    }
}
