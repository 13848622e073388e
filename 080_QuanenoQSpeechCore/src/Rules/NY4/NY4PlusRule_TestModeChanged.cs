/*
 * Handles the test mode switch being changed. The test mode output rule runs first, then the other
 * option rules for the current chip, leaving out the test mode rule itself.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    class NY4PlusRule_TestModeChanged : AbstractRule<SwitchType>
    {
        public NY4PlusRule_TestModeChanged(QSpeechProject project)
            : base(project)
        {
        }
        public override void Excuse()
        {
            NY4Option option = (NY4Option)this.Project.Option;
            NY4PlusRule.OPTION_TestMode_OutputRule(this.Project);
            // The Oky1 and Oky2 select rules run here and again after the motor recover rules, so
            // they are evaluated once before those rules and once after them.
            NY4PlusRule.OPTION_Oky1SelectRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_Oky2SelectRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_MotorRecover1Rule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_MotorRecover2Rule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_Oky1SelectRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_Oky2SelectRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_ModeSwitchRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_PauseResumeRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_ResetRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_VolumeSelectRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_MatrixCombinationRule(this.Project.Chip.Value, option);
        }
    }
}
