/*
 * Reapplies the OKY reset on/off rule for one pin after its trigger function changes; nothing
 * happens when the pin cannot be resolved as an NY4Pin.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
	/// <summary>
	/// 僅更動Trigger Function的Rule
	/// </summary>
	class IxbeZoRule_PIN_TriggerFunctionChanged : AbstractPinRule<PinTriggerFunciton>
	{
		public IxbeZoRule_PIN_TriggerFunctionChanged(QSpeechProject project)
			: base(project)
		{ }

		public override void Excuse()
		{
			if (!OptionFactory.TryGetPin<NY4Pin>(Project.Pins, Pin, out var pin)) return;

			IxbeZoRule.PIN_OKYResetOnOffRule(pin, Project);
		}

	}
}
