
/*
 * Removes a section from the project by delegating to the shared NY3B removal rule.
 */
namespace Quaneno.QSpeech.Core.Rules.NY3
{
    class NY3LARule_RemoveSection : AbstractSectionRule<NY3Section>
    {
        public NY3LARule_RemoveSection(QSpeechProject project)
            : base(project) { }

        public override void Excuse()
        {
            GlobalRule_NY3B.RemoveSection(this.Project, Section);
        }
    }
}
