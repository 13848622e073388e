/*
 * A change of a section's play speed is passed on to the shared NY3B play speed rule for the
 * project and section.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3DBRule_SectionPlaySpeedChanged : AbstractSectionRule<PlaySpeed>
    {
        public NY3DBRule_SectionPlaySpeedChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            GlobalRule_NY3B.SectionPlaySpeeeSection(Project, Section);
        }
    }
}
