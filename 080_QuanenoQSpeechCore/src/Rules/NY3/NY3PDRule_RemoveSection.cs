/*
 * Removes a voice section by handing the project and the section to GlobalRule_NY3B.RemoveSection.
 */
using Quaneno.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3PDRule_RemoveSection : AbstractSectionRule<NY3Section>
    {
        public NY3PDRule_RemoveSection(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            GlobalRule_NY3B.RemoveSection(Project, Section);
        }
    }
}
