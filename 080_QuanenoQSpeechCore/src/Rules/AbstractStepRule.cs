/*
 * Rule base that adds a settable NY3Step target to AbstractRule.
 */
namespace Quaneno.QSpeech.Core.Rules
{
    abstract class AbstractStepRule<T> : AbstractRule<T>
    {
        public NY3Step Step { get; set; }

        protected AbstractStepRule(QSpeechProject project) : base(project)
        {
        }
    }
}
