/*
 * After a section's play speed changes, passes the project and that section to
 * GlobalRule.SectionPlaySpeeeSection.
 */
using Quaneno.QTone.Core.Factory;

namespace Quaneno.QTone.Core.Rules
{
    internal class NY2AARule_SectionPlaySpeedChanged : AbstractSectionRule<PlaySpeed>
    {
        public NY2AARule_SectionPlaySpeedChanged(QToneProject project) : base(project)
        {

        }
        public override void Excuse()
        {
            GlobalRule.SectionPlaySpeeeSection(this.Project, Section);
        }
    }
}
