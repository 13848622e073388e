/*
 * Generic base for rules that holds the owning project, an option, and two values of the option's
 * type, ExValue and Value; each subclass implements Excuse.
 */
namespace Quaneno.QSpeech.Core.Rules
{
    abstract class AbstractRule<T> : IRule
    {
        protected QSpeechProject Project { get; private set; }

        public RuleOption<T> Option { get; set; }

        public T ExValue { get; set; }
        public T Value { get; set; }

        protected AbstractRule(QSpeechProject project)
        {
            this.Project = project;
        }

        public abstract void Excuse();
    }
}
