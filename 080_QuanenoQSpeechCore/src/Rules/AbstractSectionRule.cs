/*
 * Rule base that adds a settable NY3Section target on top of AbstractRule.
 */
namespace Quaneno.QSpeech.Core.Rules
{
    abstract class AbstractSectionRule<T> : AbstractRule<T>
    {
        public NY3Section Section { get; set; }

        protected AbstractSectionRule(QSpeechProject project) : base(project)
        {
        }
    }
}
