/*
 * Removes the rule's section from the project by delegating entirely to GlobalRule.RemoveSection,
 * with no type or option checks.
 */
namespace Quaneno.QTone.Core.Rules
{
    /// <summary>
    ///     移除區塊規則
    /// </summary>
    internal class NY2DARule_RemoveSection : AbstractSectionRule<NY2Section>
    {
        public NY2DARule_RemoveSection(QToneProject project)
            : base(project)
        {
        }

        public override void Excuse()
        {
            GlobalRule.RemoveSection(Project, Section);
        }
    }
}
