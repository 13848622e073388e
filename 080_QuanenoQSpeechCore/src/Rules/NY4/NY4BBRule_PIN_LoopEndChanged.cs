/*
 * When a pin's loop-end switch changes, re-applies the loop on/off rule and then the
 * level-sequential rule to that pin. Pins the factory cannot resolve as NY4 pins are skipped.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
	internal class NY4BBRule_PIN_LoopEndChanged : AbstractPinRule<SwitchType>
	{
		public NY4BBRule_PIN_LoopEndChanged(QSpeechProject project)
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

			NY4BBRule.PIN_LoopOnOffRule(pin, option);
			NY4BBRule.PIN_LevelSequentialRule(pin, option);
		}
	}
}
