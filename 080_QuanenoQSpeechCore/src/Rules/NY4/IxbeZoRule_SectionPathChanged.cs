/*
 * Applies a new file path to a section. It rebuilds the section's data and recomputes the total
 * ROM size. It then sets the section's play speed from its sample rate. Finally it refreshes the
 * output signals of every step on both sentence pages that uses this section.
 */
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Core.Rules.NY3;
using System.Collections.Generic;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
	/// <summary>
	/// 更改Section Path調整關聯規則的Rule
	/// </summary>
	class IxbeZoRule_SectionPathChanged : AbstractSectionRule<string>
	{
		public IxbeZoRule_SectionPathChanged(QSpeechProject project)
			: base(project)
		{ }

		public override void Excuse()
		{
			IxbeZoRule.ModifySectionData(Project, Section);
			Project.CaculateTotalRomSize();

			// Play speed is derived from the new file's sample rate with the IxbeZo series, not
			// the chip in use.
			Section.PlaySpeed.Value = GlobalRule_NY3B.GetPlaySpeed(ChipSeries.IxbeZo, Section.SampleRate);

			// 更新所有Step的OutputSignalList與OutputSignal
			foreach (var table in Project.Sentences.Items)
			{
				ModifyStepOutputSignal(table.Value);
			}

			foreach (var table in Project.Sentences_Page2.Items)
			{
				ModifyStepOutputSignal(table.Value);
			}
		}

		private void ModifyStepOutputSignal(IEnumerable<NY3Step> stepTable)
		{
			foreach (var step in stepTable)
			{
				// Steps bound to any other section keep their signal lists and signals unchanged.
				if (step.Section.Value != Section) continue;

				foreach (var pair in OptionFactory.GetPins<NY4Pin>(Project.Pins))
				{
					// For each NY4 pin, the step's allowed signal list is rebuilt first, and then
					// the step's signal for that pin is adjusted.
					GlobalRule_NY4B.ModifyOutputSignalList(Project.Chip.ICSeries, step, pair.Value);
					GlobalRule_NY4B.ModifyOutputSignal(Project, step, pair.Key);
				}
			}
		}
	}
}
