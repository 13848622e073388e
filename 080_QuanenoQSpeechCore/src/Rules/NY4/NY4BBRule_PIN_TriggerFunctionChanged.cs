/*
 * When a pin's trigger function changes, re-applies the OKY reset rule to that pin, passing the
 * whole project. Pins that cannot be resolved are skipped.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
	internal class NY4BBRule_PIN_TriggerFunctionChanged : AbstractPinRule<PinTriggerFunciton>
	{
		public NY4BBRule_PIN_TriggerFunctionChanged(QSpeechProject project)
			: base(project)
		{
		}

		public override void Excuse()
		{
			NY4Pin pin;
			if (!OptionFactory.TryGetPin<NY4Pin>(Project.Pins, Pin, out pin))
			{
				return;
			}

			NY4BBRule.PIN_OKYResetOnOffRule(pin, Project);
		}
	}
}
