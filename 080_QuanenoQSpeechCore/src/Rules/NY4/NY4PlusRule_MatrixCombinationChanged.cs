/*
 * Handles a matrix combination change by re-running the NY4 option rules against the current chip
 * and option, one after another, and ending with the matrix ground rule.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    class NY4PlusRule_MatrixCombinationChanged : AbstractRule<MatrixCombinationType>
    {
        public NY4PlusRule_MatrixCombinationChanged(QSpeechProject project)
            : base(project)
        {
        }
        public override void Excuse()
        {
            NY4Option option = (NY4Option)this.Project.Option;
            NY4PlusRule.OPTION_MotorRecover1Rule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_MotorRecover2Rule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_Oky1SelectRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_Oky2SelectRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_ModeSwitchRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_PauseResumeRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_TestModeRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_ResetRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_VolumeSelectRule(this.Project.Chip.Value, option);
            // The matrix ground rule runs last and takes only the option, not the chip. The
            // ground-change handler in turn calls the matrix combination rule, so each of the two
            // settings is re-evaluated when the other changes.
            NY4PlusRule.OPTION_MatrixGndRule(option);
            
        }
    }
}
