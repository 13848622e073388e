/*
 * Turns a quoted-string token into a GdbMiOutputStringValue holding the lexer's text for it.
 * TryProcess consumes the token without checking its type again, so Support must have been checked
 * first.
 */
namespace Quaneno.USBClassLibrary.Devices.Andes.Gdboutput.Details
{
    internal class GdbQuoteStringParseRule : AbstractParseRule
    {
        private IParseErrorOutput errorOutput;

        public GdbQuoteStringParseRule(IParseErrorOutput errorOutput)
        {
            this.errorOutput = errorOutput;
        }

        public override bool Support(IGdbMiLexer lexer)
        {
            return lexer.Peek() == GdbMiTokenType.QuoteString;
        }

        public override bool TryProcess(IGdbMiLexer lexer, out IGdbMiOutputNode node)
        {
            lexer.Next();
            node = new GdbMiOutputStringValue(lexer.CurrentText);
            return true;
        }
    }
}
