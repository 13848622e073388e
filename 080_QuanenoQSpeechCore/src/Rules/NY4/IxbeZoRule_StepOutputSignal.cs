/*
 * When a step's output signal changes, rebuilds that step's output signal list for every NY4 pin;
 * steps with no section or a virtual-path section are left untouched.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
	class IxbeZoRule_StepOutputSignal : AbstractStepRule<StepOutputSignalType>
	{
		public IxbeZoRule_StepOutputSignal(QSpeechProject project)
			: base(project)
		{ }

		public override void Excuse()
		{
			if (Step.Section.Value == null || Step.Section.Value.IsVirtualPath) return;

			var projectOption = (NY4Option)Project.Option;

			foreach (var pair in OptionFactory.GetPins<NY4Pin>(Project.Pins))
			{
				IxbeZoRule.ModifyStepOutputSignalList(projectOption, Step, pair.Value);
			}
		}
	}
}
