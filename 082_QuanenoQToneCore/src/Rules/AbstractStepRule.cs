/*
 * Rule base that adds a settable NY2Step target to AbstractRule.
 */
namespace Quaneno.QTone.Core.Rules
{
    internal abstract class AbstractStepRule<T> : AbstractRule<T>
    {
        public NY2Step Step { get; set; }

        protected AbstractStepRule(QToneProject project) : base (project) { }
    }
}
