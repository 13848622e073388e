/*
 * When a pin's edge-loop switch changes, resolves that NY4 pin and re-runs six rules on it in
 * order: loop on/off, loop end, toggle, both trigger modes and trigger function. A pin that is not
 * among the project's NY4 pins is left unchanged.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
	internal class NY4BBRule_PIN_EdgeLoopChanged : AbstractPinRule<SwitchType>
	{
		public NY4BBRule_PIN_EdgeLoopChanged(QSpeechProject project)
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
			NY4BBRule.PIN_LoopEndRule(pin, option);
			NY4BBRule.PIN_ToggleOnOffRule(pin, option);
			NY4BBRule.PIN_TriggerModeRule(pin, option);
			NY4BBRule.PIN_TriggerMode_2ndRule(pin, option);
			NY4BBRule.PIN_TriggerFunctionRule(pin, option);
		}
	}
}
