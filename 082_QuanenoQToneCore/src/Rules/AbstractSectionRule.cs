/*
 * Rule base that adds a settable NY2Section target to AbstractRule.
 */
namespace Quaneno.QTone.Core.Rules
{
    internal abstract class AbstractSectionRule<T> : AbstractRule<T>
    {
        public NY2Section Section { get; set; }

        protected AbstractSectionRule(QToneProject project) : base (project) { }
    }
}
