/*
 * When the reset switch changes, the reset pin rule runs first with the whole project. The option
 * rules for OKY selects, motor recovery, mode switch, pause/resume, test mode and matrix
 * combination follow in that order.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
	internal class NY4BBRule_ResetChanged : AbstractRule<SwitchType>
	{
		public NY4BBRule_ResetChanged(QSpeechProject project)
			: base(project)
		{
		}

		public override void Excuse()
		{
			NY4Option option = (NY4Option)Project.Option;
			NY4BBRule.OPTION_ResetPinRule(Project);
			NY4BBRule.OPTION_Oky1SelectRule(option);
			NY4BBRule.OPTION_Oky2SelectRule(option);
			NY4BBRule.OPTION_MotorRecover1Rule(option);
			NY4BBRule.OPTION_MotorRecover2Rule(option);
			NY4BBRule.OPTION_ModeSwitchRule(option);
			NY4BBRule.OPTION_PauseResumeRule(option);
			NY4BBRule.OPTION_TestModeRule(option);
			NY4BBRule.OPTION_MatrixCombinationRule(option);
		}
	}
}
