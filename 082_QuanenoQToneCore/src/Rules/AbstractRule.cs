/*
 * Generic rule base: it keeps the project given at construction, a RuleOption, and two values of
 * type T, and leaves Excuse to subclasses.
 */
namespace Quaneno.QTone.Core.Rules
{
    internal abstract class AbstractRule<T> : IRule
    {
        protected QToneProject Project { get; }

        public RuleOption<T> Option { get; set; }

        public T ExValue { get; set; }

        public T Value { get; set; }

        protected AbstractRule(QToneProject project)
        {
            this.Project = project;
        }

        public abstract void Excuse();
    }
}
