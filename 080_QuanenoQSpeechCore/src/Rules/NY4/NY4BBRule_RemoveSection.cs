/*
 * Removing a section is delegated entirely to the shared NY4B rule, which receives the project and
 * the section.
 */
namespace Quaneno.QSpeech.Core.Rules.NY4
{
	internal class NY4BBRule_RemoveSection : AbstractSectionRule<NY3Section>
	{
		public NY4BBRule_RemoveSection(QSpeechProject project)
			: base(project)
		{
		}

		public override void Excuse()
		{
			GlobalRule_NY4B.RemoveSection(Project, Section);
		}
	}
}
