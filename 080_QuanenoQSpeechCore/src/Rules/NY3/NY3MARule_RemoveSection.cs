/*
 * Removing an NY3 section is handed entirely to GlobalRule_NY3B.RemoveSection with the project and
 * the section.
 */
namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3MARule_RemoveSection : AbstractSectionRule<NY3Section>
    {
        public NY3MARule_RemoveSection(QSpeechProject project)
            : base(project)
        {
        }

        public override void Excuse()
        {
            GlobalRule_NY3B.RemoveSection(this.Project, this.Section);
        }
    }
}
