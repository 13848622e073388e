/*
 * After a section's path changes, re-processes its data and recomputes total ROM size. It then
 * derives the section's play speed from its sample rate for the NY4BB series and refreshes output
 * signals on each step, on either sentence page, that uses this section.
 */
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Core.Rules.NY3;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
	internal class NY4BBRule_SectionPathChanged : AbstractSectionRule<string>
	{
		public NY4BBRule_SectionPathChanged(QSpeechProject project)
			: base(project)
		{
		}

		public override void Excuse()
		{
			NY4BBRule.ModifySectionData(Project, Section, false);
			Project.CaculateTotalRomSize();
			Section.PlaySpeed.Value = GlobalRule_NY3B.GetPlaySpeed(ChipSeries.NY4BB, Section.SampleRate);
			foreach (var tmp in Project.Sentences.Items)
			{
				ModifyStepOutputSignal(tmp.Value);
			}

			foreach (var tmp2 in Project.Sentences_Page2.Items)
			{
				ModifyStepOutputSignal(tmp2.Value);
			}
		}

		/// <summary>
		/// For every step that points at this section, updates the output signal list and then the
		/// output signal for each NY4 pin. Steps using other sections are untouched.
		/// </summary>
		private void ModifyStepOutputSignal(System.Collections.Generic.IEnumerable<NY3Step> stepTable)
		{
			foreach (NY3Step step in stepTable)
			{
				if (step.Section.Value != Section)
				{
					continue;
				}

				foreach (var pinKVP in OptionFactory.GetPins<NY4Pin>(Project.Pins))
				{
					GlobalRule_NY4B.ModifyOutputSignalList(Project.Chip.ICSeries, step, pinKVP.Value);
					GlobalRule_NY4B.ModifyOutputSignal(Project, step, pinKVP.Key);
				}
			}
		}
	}
}
