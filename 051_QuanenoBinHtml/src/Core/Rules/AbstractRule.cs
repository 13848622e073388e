/*
 * Links rules into a chain. Append adds a rule at the tail, and Convert runs the tail's Execute
 * first, so the head rule's wrapper ends up outermost.
 */
namespace Quaneno.Bin.Html.Core.Rules
{
    abstract class AbstractRule : IRule
    {
        private IRule _other;

        protected abstract IOptionField Execute(IOptionField orig);

        public IOptionField Convert(IOptionField orig)
        {
            if (_other != null) orig = _other.Convert(orig);
            return Execute(orig);
        }

        public void Append(IRule rule)
        {
            if (_other == null)
            {
                _other = rule;
                return;
            }
            _other.Append(rule);
        }
    }
}
