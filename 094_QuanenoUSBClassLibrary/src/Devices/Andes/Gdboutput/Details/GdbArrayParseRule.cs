/*
 * Parses a bracketed list into a GdbMiOutputArrayNode. After the '[', it asks the base rule for an
 * element, adds it, then expects ',' to continue or ']' to finish. Any other token is reported to
 * the error output and returns false, with node holding the partial array.
 */
namespace Quaneno.USBClassLibrary.Devices.Andes.Gdboutput.Details
{
    internal class GdbArrayParseRule : AbstractParseRule
    {
        private IParseErrorOutput errorOutput;

        public GdbArrayParseRule(IParseErrorOutput errorOutput)
        {
            this.errorOutput = errorOutput;
        }

        public override bool Support(IGdbMiLexer lexer)
        {
            return lexer.Peek() == GdbMiTokenType.LBracket;
        }

        public override bool TryProcess(IGdbMiLexer lexer, out IGdbMiOutputNode node)
        {
            node = null;
            var token = lexer.Peek();
            if (token != GdbMiTokenType.LBracket) return false;
            else lexer.Next();

            var arr = new GdbMiOutputArrayNode();
            node = arr;
            while (true)
            {
                IGdbMiOutputNode v;
                // A failed element parse is tolerated only when ']' follows, which lets '[]'
                // succeed. Whatever the failed call left in v is still added, so an empty list
                // gets one entry.
                if (!base.TryProcess(lexer, out v) &&
                    lexer.Peek() != GdbMiTokenType.RBracket) return false;

                arr.Add(v);

                token = lexer.Peek();
                if (token == GdbMiTokenType.RBracket)
                {
                    lexer.Next();
                    break;
                }
                else if (token == GdbMiTokenType.Comma)
                {
                    lexer.Next();
                    continue;
                }
                else
                {
                    this.errorOutput.Add(this.GetType().Name +
                        " expected array value or array end token ']' , but was" + token);
                    return false;
                }
            }
            return true;
        }
    }
}
