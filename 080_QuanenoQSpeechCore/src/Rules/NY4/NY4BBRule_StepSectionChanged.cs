/*
 * When a step is assigned a different section, each NY4 pin has the step's output signal list
 * rebuilt first, and then the output signal is adjusted by pin key.
 */
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
	internal class NY4BBRule_StepSectionChanged : AbstractStepRule<NY3Section>
	{
		public NY4BBRule_StepSectionChanged(QSpeechProject project)
			: base(project)
		{
		}

		public override void Excuse()
		{
			NY4Option option = (NY4Option)Project.Option;
			foreach (var pinKVP in OptionFactory.GetPins<NY4Pin>(Project.Pins))
			{
				NY4BBRule.ModifyStepOutputSignalList(option, Step, pinKVP.Value);
				NY4BBRule.ModifyOutputSignal(Step, pinKVP.Key);
			}
		}
	}
}
