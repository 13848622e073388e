/*
 * Reapplies the first-page and second-page trigger-mode rules for one pin, using the chip value
 * and the NY4 options. The option cast runs first, and a pin that TryGetPin cannot resolve as
 * NY4Pin leaves the project unchanged.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
	/// <summary>
	/// 僅更動Level & Sequential 模式的Rule
	/// </summary>
	class IxbeZoRule_PIN_LevelSequentialChanged : AbstractPinRule<SwitchType>
	{
		public IxbeZoRule_PIN_LevelSequentialChanged(QSpeechProject project)
			: base(project)
		{ }

		public override void Excuse()
		{
			var projectOption = (NY4Option)Project.Option;

			if (!OptionFactory.TryGetPin<NY4Pin>(Project.Pins, Pin, out var pin)) return;

			IxbeZoRule.PIN_TriggerModeRule(Project.Chip.Value, pin, projectOption);
			IxbeZoRule.PIN_TriggerMode_2ndRule(Project.Chip.Value, pin, projectOption);
		}

	}
}
