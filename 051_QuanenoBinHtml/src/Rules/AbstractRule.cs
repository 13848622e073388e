/*
 * Rules form a chain, and Append attaches each new rule at the tail. Convert runs the tail side
 * first, so this rule's Execute wraps outermost and its change runs last.
 */
namespace Quaneno.Bin.Html.Rules
{
    abstract class AbstractRule : IRule
    {
        private IRule _other;

        public IOptionField Convert(IOptionField orig)
        {
            if (this._other != null)
                orig = this._other.Convert(orig);

            return this.Execute(orig);
        }

        public void Append(IRule rule)
        {
            if (this._other == null)
            {
                this._other = rule;
                return;
            }
            this._other.Append(rule);
        }

        protected abstract IOptionField Execute(IOptionField orig);
    }
}
