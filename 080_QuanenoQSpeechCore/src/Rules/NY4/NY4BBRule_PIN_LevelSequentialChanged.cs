/*
 * When a pin's level-sequential switch changes, re-runs the first and second trigger-mode rules
 * for that pin. Nothing happens if the pin is not one of the project's NY4 pins.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
	internal class NY4BBRule_PIN_LevelSequentialChanged : AbstractPinRule<SwitchType>
	{
		public NY4BBRule_PIN_LevelSequentialChanged(QSpeechProject project)
			: base(project)
		{
		}

		public override void Excuse()
		{
			NY4Option option = (NY4Option)Project.Option;
			NY4Pin pin;
			if (!OptionFactory.TryGetPin<NY4Pin>(Project.Pins, Pin, out pin))
			{
				return;
			}

			NY4BBRule.PIN_TriggerModeRule(pin, option);
			NY4BBRule.PIN_TriggerMode_2ndRule(pin, option);
		}
	}
}
