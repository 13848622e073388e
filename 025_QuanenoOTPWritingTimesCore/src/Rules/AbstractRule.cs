/*
 * Base for typed rules: it keeps the project passed at construction, an option, and a previous and
 * current value of type T for Excuse to act on.
 */
using Quaneno.OTP_Writing_Times.Core.Collection;

namespace Quaneno.OTP_Writing_Times.Core.Rules
{
    abstract class AbstractRule<T> : IRule
    {
        protected OTPWritingTimesProject Project { get; private set; }

        public RuleOption<T> Option { get; set; }

        public T ExValue { get; set; }
        public T Value { get; set; }

        protected AbstractRule(OTPWritingTimesProject project)
        {
            Project = project;
        }

        public abstract void Excuse();
    }
}
