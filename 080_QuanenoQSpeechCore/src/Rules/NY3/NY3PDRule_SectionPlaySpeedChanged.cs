/*
 * Handles a section's play-speed change entirely through GlobalRule_NY3B.SectionPlaySpeeeSection,
 * for the project and that section.
 */
using Quaneno.Core;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3PDRule_SectionPlaySpeedChanged : AbstractSectionRule<PlaySpeed>
    {
        public NY3PDRule_SectionPlaySpeedChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            GlobalRule_NY3B.SectionPlaySpeeeSection(Project, Section);
        }
    }
}
