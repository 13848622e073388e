/*
 * Removes a section by delegating to the shared NY3B global rule with the project and the section
 * being removed.
 */
namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3WARule_RemoveSection : AbstractSectionRule<NY3Section>
    {
        public NY3WARule_RemoveSection(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            GlobalRule_NY3B.RemoveSection(Project, Section);
        }
    }
}
