/*
 * When a section's encoding factor changes, its data is re-processed with the flag set to true,
 * and total ROM size is recomputed afterwards.
 */
using Quaneno.Core;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
	internal class NY4BBRule_SectionFactorChanged : AbstractSectionRule<VoiceEncodingFactor>
	{
		public NY4BBRule_SectionFactorChanged(QSpeechProject project)
			: base(project)
		{
		}

		public override void Excuse()
		{
			NY4BBRule.ModifySectionData(Project, Section, true);
			Project.CaculateTotalRomSize();
		}
	}
}
