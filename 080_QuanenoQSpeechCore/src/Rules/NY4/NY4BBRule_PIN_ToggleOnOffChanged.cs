/*
 * When a pin's toggle switch changes, re-runs the edge-loop rule and then both trigger-mode rules
 * for that pin. If the pin cannot be resolved as an NY4 pin, nothing changes.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
	internal class NY4BBRule_PIN_ToggleOnOffChanged : AbstractPinRule<SwitchType>
	{
		public NY4BBRule_PIN_ToggleOnOffChanged(QSpeechProject project)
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

			NY4BBRule.PIN_EdgeLoopRule(pin, option);
			NY4BBRule.PIN_TriggerModeRule(pin, option);
			NY4BBRule.PIN_TriggerMode_2ndRule(pin, option);
		}
	}
}
