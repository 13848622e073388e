/*
 * Rescans voice sections for files changed on disk, skipping virtual or missing paths. A section
 * whose file time differs from its stored time is re-processed, reloaded and re-measured. Total
 * ROM size is recomputed once at the end.
 */
using System;
using System.IO;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
	internal class NY4BBRule_ReloadSection : AbstractRule<string>
	{
		public NY4BBRule_ReloadSection(QSpeechProject project)
			: base(project)
		{
		}

		public override void Excuse()
		{
			foreach (NY3Section section in Project.VoiceSection.Items)
			{
				if (section.IsVirtualPath || !File.Exists(section.Path.Value))
				{
					continue;
				}

				DateTime lastWriteTime;

				lastWriteTime = File.GetLastWriteTime(section.Path.Value);
				// Any difference triggers a reload, including a file time older than the stored
				// one.
				if (section.LastWriteTime != lastWriteTime)
				{
					NY4BBRule.ModifySectionData(Project, section, false);
					section.Reload(lastWriteTime);
					Project.CalculateVoiceRomSize(section);
				}
			}

			Project.CaculateTotalRomSize();
		}
	}
}
