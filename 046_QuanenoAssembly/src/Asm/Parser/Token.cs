/*
 * Base token that holds a source location and raw text. GetRawText and ToString both return Text,
 * so assigning Text changes what both of them report.
 */
namespace Quaneno.Assembly.Asm.Parser
{
    internal abstract class Token : IToken
    {
        public ISrcLoc Location { get; set; }
        public string GetRawText() { return Text; }

        public string Text { get; set; }

        protected Token(ISrcLoc loc, string text)
        {
            Location = loc;
            Text = text;
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
