/*
 * When a step's output signal setting changes, rebuilds that step's output signal list for every
 * NY4 pin. Steps with no section, or with a virtual-path section, are left unchanged.
 */
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
	internal class NY4BBRule_StepOutputSignal : AbstractStepRule<StepOutputSignalType>
	{
		public NY4BBRule_StepOutputSignal(QSpeechProject project)
			: base(project)
		{
		}
		public override void Excuse()
		{
			if (Step.Section.Value == null || Step.Section.Value.IsVirtualPath)
			{
				return;
			}

			NY4Option option = (NY4Option)Project.Option;
			foreach (var pinKVP in OptionFactory.GetPins<NY4Pin>(Project.Pins))
			{
				NY4BBRule.ModifyStepOutputSignalList(option, Step, pinKVP.Value);
			}
		}
	}
}
