/*
 * Removing a section is handed entirely to the shared NY3B rule, which receives the project and
 * the section.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3DBRule_RemoveSection : AbstractSectionRule<NY3Section>
    {
        public NY3DBRule_RemoveSection(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            GlobalRule_NY3B.RemoveSection(Project, Section);
        }
    }
}
