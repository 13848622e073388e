/*
 * Applies a section's changed play speed by delegating to the shared NY3B global rule with the
 * project and the changed section.
 */
namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3WARule_SectionPlaySpeedChanged : AbstractSectionRule<PlaySpeed>
    {
        public NY3WARule_SectionPlaySpeedChanged(QSpeechProject project) : base(project)
        {
            
        }

        public override void Excuse()
        {
            GlobalRule_NY3B.SectionPlaySpeeeSection(Project, Section);
        }
    }
}
