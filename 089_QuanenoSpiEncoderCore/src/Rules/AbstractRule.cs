namespace Quaneno.SpiEncoder.Core.Rules
{
    /// <summary>
    /// Base for rules that react to an option change, keeping the value before and after the
    /// change; the option that changed fills Option, ExValue and Value just before Excuse runs.
    /// </summary>
    internal abstract class AbstractRule<T> : IRule
    {
        protected SpiEncoderProject Project { get; private set; }

        public RuleOption<T> Option { get; set; }

        public T ExValue { get; set; }

        public T Value { get; set; }

        public abstract void Excuse();

        protected AbstractRule(SpiEncoderProject project)
        {
            Project = project;
        }
    }
}
