/*
 * Removes the rule's target section from the project through GlobalRule.RemoveSection; the rule's
 * value is not read.
 */
using Quaneno.QTone.Core.Factory;
using Quaneno.QTone.Core.Rules;

namespace Quaneno.QTone.Core.Rules
{
    internal class NY2AARule_RemoveSection : AbstractSectionRule<NY2Section>
    {
        public NY2AARule_RemoveSection(QToneProject project) : base(project)
        {

        }
        public override void Excuse()
        {
            GlobalRule.RemoveSection(this.Project, Section);
        }


    }
}
