/*
 * Handles the pause/resume switch being turned on or off. It runs the pause/resume input rule
 * first, then the other option rules, then the pin rules on the pin assigned to pause/resume.
 * Finally it runs the OKY reset rule on each OKY select pin that is enabled. Unlike the
 * input-change handler, the pin rules here run whether the switch is enabled or not.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    class NY4PlusRule_PauseResumeChanged : AbstractRule<SwitchType>
    {
        public NY4PlusRule_PauseResumeChanged(QSpeechProject project)
            : base(project)
        {
        }
        public override void Excuse()
        {
            NY4Option option = (NY4Option)this.Project.Option;
            // The input rule runs first. The pin below is read from PauseResume.Key only after
            // this rule and the option rules have run.
            NY4PlusRule.OPTION_PauseResume_InputRule(this.Project);
            NY4PlusRule.OPTION_MotorRecover1Rule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_MotorRecover2Rule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_Oky1SelectRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_Oky2SelectRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_ModeSwitchRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_TestModeRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_ResetRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_VolumeSelectRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_MatrixCombinationRule(this.Project.Chip.Value, option);
            

            // Only part of the pin chain runs here: the debounce, trigger function,
            // level-sequential and loop end rules are not called, and the sentence range rule is
            // passed false.
            NY4Pin pin = (NY4Pin)this.Project.Pins[option.PauseResume.Key.Value];
            NY4PlusRule.PIN_IOModeRule(this.Project.Chip.Value, pin, option, null);
            NY4PlusRule.PIN_TriggerModeRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_TriggerMode_2ndRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_InputTypeRule(pin, option, this.Project);
            NY4PlusRule.PIN_ToggleOnOffRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_EdgeLoopRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_LoopOnOffRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.SentenceRangeRule(pin, this.Project, false);
            NY4PlusRule.OKYStepTableRule(this.Project);

            // The two OKY checks are independent, so both select pins are processed when both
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
