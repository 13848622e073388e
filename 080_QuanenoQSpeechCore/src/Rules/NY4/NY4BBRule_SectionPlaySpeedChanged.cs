/*
 * A section play-speed change is handed to the shared NY4B rule together with the project and the
 * section.
 */
namespace Quaneno.QSpeech.Core.Rules.NY4
{
	internal class NY4BBRule_SectionPlaySpeedChanged : AbstractSectionRule<PlaySpeed>
	{
		public NY4BBRule_SectionPlaySpeedChanged(QSpeechProject project)
			: base(project)
		{
		}

		public override void Excuse()
		{
			GlobalRule_NY4B.SectionPlaySpeeeSection(Project, Section);
		}
	}
}
