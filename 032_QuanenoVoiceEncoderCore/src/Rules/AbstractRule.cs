/*
 * Base for rules that hold a project, a typed option, and an earlier and a current value;
 * subclasses implement Excuse to apply the rule.
 */
namespace Quaneno.VoiceEncoder.Core.Rules
{
    abstract class AbstractRule<T> : IRule
    {
        protected VoiceEncoderProject Project { get; private set; }

        public RuleOption<T> Option { get; set; }

        public T ExValue { get; set; }
        public T Value { get; set; }

        public abstract void Excuse();

        protected AbstractRule(VoiceEncoderProject project)
        {
            Project = project;
        }
    }
}
