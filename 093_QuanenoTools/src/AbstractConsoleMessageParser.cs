/*
 * Links console message parsers into a chain: Parse tries each parser's ParseImpl in append order,
 * stops at the first that returns true, and returns false if none does.
 */
namespace Quaneno.Tools
{
    public abstract class AbstractConsoleMessageParser : IConsoleMessageParser
    {
        AbstractConsoleMessageParser next;

        public AbstractConsoleMessageParser Append(AbstractConsoleMessageParser next)
        {
            if (this.next == null)
            {
                this.next = next;
            }
            else
            {
                this.next.Append(next);
            }

            // Returns the head, not the appended parser, so a.Append(b).Append(c) builds the chain
            // a, b, c.
            return this;
        }

        protected abstract bool ParseImpl(string text);

        public bool Parse(string text)
        {
            if (this.ParseImpl(text))
            {
                return true;
            }

            if (this.next != null)
            {
                return this.next.Parse(text);
            }

            return false;
        }
    }
}
