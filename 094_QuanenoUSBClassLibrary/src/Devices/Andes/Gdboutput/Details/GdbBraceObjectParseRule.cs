/*
 * Parses '{ ... }' by consuming the '{', letting the base rule parse the contents, then requiring
 * and consuming a closing '}'. A missing '}' is reported to the error output. The node returned is
 * the one built by the base rule.
 */
namespace Quaneno.USBClassLibrary.Devices.Andes.Gdboutput.Details
{
    internal class GdbBraceObjectParseRule : AbstractParseRule
    {
        private IParseErrorOutput errorOutput;

        public GdbBraceObjectParseRule(IParseErrorOutput errorOutput)
        {
            this.errorOutput = errorOutput;
        }

        public override bool Support(IGdbMiLexer lexer)
        {
            return lexer.Peek() == GdbMiTokenType.LBrace;
        }

        public override bool TryProcess(IGdbMiLexer lexer, out IGdbMiOutputNode node)
        {
            node = null;
            if (lexer.Peek() != GdbMiTokenType.LBrace) return false;
            lexer.Next();
            if (!base.TryProcess(lexer, out node)) return false;
            if (lexer.Peek() == GdbMiTokenType.RBrace)
                lexer.Next();
            else
            {
                this.errorOutput.Add(this.GetType().Name +
                    " expected object definition end token '}' , but was" + lexer.CurrentText);
                return false;
            }
            return true;
        }
    }
}
