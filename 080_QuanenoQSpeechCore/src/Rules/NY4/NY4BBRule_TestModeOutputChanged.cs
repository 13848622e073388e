/*
 * When the test-mode output pin changes, only the motor recover 1, motor recover 2 and mode switch
 * rules are re-run on the project's NY4 option, in that order.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
	internal class NY4BBRule_TestModeOutputChanged : AbstractRule<PinType>
	{
		public NY4BBRule_TestModeOutputChanged(QSpeechProject project)
			: base(project)
		{
		}

		public override void Excuse()
		{
			NY4Option option = (NY4Option)Project.Option;
			NY4BBRule.OPTION_MotorRecover1Rule(option);
			NY4BBRule.OPTION_MotorRecover2Rule(option);
			NY4BBRule.OPTION_ModeSwitchRule(option);
		}
	}
}
