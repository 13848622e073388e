/*
 * Handles the reset switch being changed. The reset pin rule runs first, then the OKY select
 * rules, then the remaining option rules; the reset option rule itself is not called here.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    class NY4PlusRule_ResetChanged : AbstractRule<SwitchType>
    {
        public NY4PlusRule_ResetChanged(QSpeechProject project)
            : base(project)
        {
        }
        public override void Excuse()
        {
            NY4Option option = (NY4Option)this.Project.Option;
            // The reset pin rule takes the whole project and runs before every rule that reads the
            // chip and option.
            NY4PlusRule.OPTION_ResetPinRule(this.Project);
            NY4PlusRule.OPTION_Oky1SelectRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_Oky2SelectRule(this.Project.Chip.Value, option);

            NY4PlusRule.OPTION_MotorRecover1Rule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_MotorRecover2Rule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_ModeSwitchRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_PauseResumeRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_TestModeRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_VolumeSelectRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_MatrixCombinationRule(this.Project.Chip.Value, option);

            
        }
    }
}
