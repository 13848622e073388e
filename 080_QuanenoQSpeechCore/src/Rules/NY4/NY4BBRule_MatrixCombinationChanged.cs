/*
 * After the matrix combination changes, re-runs the dependent option rules on the project's NY4
 * option in a fixed order. The order is both motor-recover channels, both OKY selects, mode
 * switch, pause/resume, test mode, reset, and matrix ground last.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
	internal class NY4BBRule_MatrixCombinationChanged : AbstractRule<MatrixCombinationType>
	{
		public NY4BBRule_MatrixCombinationChanged(QSpeechProject project)
			: base(project)
		{
		}

		public override void Excuse()
		{
			NY4Option option = (NY4Option)Project.Option;
			NY4BBRule.OPTION_MotorRecover1Rule(option);
			NY4BBRule.OPTION_MotorRecover2Rule(option);
			NY4BBRule.OPTION_Oky1SelectRule(option);
			NY4BBRule.OPTION_Oky2SelectRule(option);
			NY4BBRule.OPTION_ModeSwitchRule(option);
			NY4BBRule.OPTION_PauseResumeRule(option);
			NY4BBRule.OPTION_TestModeRule(option);
			NY4BBRule.OPTION_ResetRule(option);
			NY4BBRule.OPTION_MatrixGndRule(option);
		}
	}
}
