/*
 * When test mode changes, the test-mode output rule runs first with the whole project. The option
 * rules for OKY selects, motor recovery, mode switch, pause/resume, reset and matrix combination
 * follow, and the OKY select rules run both before and after motor recovery.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
	internal class NY4BBRule_TestModeChanged : AbstractRule<SwitchType>
	{
		public NY4BBRule_TestModeChanged(QSpeechProject project)
			: base(project)
		{
		}

		public override void Excuse()
		{
			NY4Option option = (NY4Option)Project.Option;
			NY4BBRule.OPTION_TestMode_OutputRule(Project);
			NY4BBRule.OPTION_Oky1SelectRule(option);
			NY4BBRule.OPTION_Oky2SelectRule(option);
			NY4BBRule.OPTION_MotorRecover1Rule(option);
			NY4BBRule.OPTION_MotorRecover2Rule(option);
			NY4BBRule.OPTION_Oky1SelectRule(option);
			NY4BBRule.OPTION_Oky2SelectRule(option);
			NY4BBRule.OPTION_ModeSwitchRule(option);
			NY4BBRule.OPTION_PauseResumeRule(option);
			NY4BBRule.OPTION_ResetRule(option);
			NY4BBRule.OPTION_MatrixCombinationRule(option);
		}
	}
}
