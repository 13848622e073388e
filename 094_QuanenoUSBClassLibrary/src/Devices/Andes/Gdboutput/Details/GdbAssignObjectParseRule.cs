/*
 * Handles a named object of the form key={...}. Support reads ahead over an identifier, '=' and
 * '{', summing the lengths read, and passes that sum to lexer.Less on every exit. TryProcess then
 * reads the key and '=', lets the base rule parse from the brace, and names the resulting node
 * with the key.
 */
namespace Quaneno.USBClassLibrary.Devices.Andes.Gdboutput.Details
{
    internal class GdbAssignObjectParseRule : AbstractParseRule
    {
        private IParseErrorOutput errorOutput;

        public GdbAssignObjectParseRule(IParseErrorOutput errorOutput)
        {
            this.errorOutput = errorOutput;
        }

        public override bool Support(IGdbMiLexer lexer)
        {
            if (lexer.Peek() != GdbMiTokenType.Identifier) return false;
            var length = lexer.CurrentLength;
            lexer.Next();
            var tokenType = lexer.Next();
            length += lexer.CurrentLength;
            if (tokenType != GdbMiTokenType.Equal)
            {
                lexer.Less(length);
                return false;
            }
            tokenType = lexer.Next();
            length += lexer.CurrentLength;
            if (tokenType != GdbMiTokenType.LBrace)
            {
                lexer.Less(length);
                return false;
            }
            lexer.Less(length);
            return true;
        }

        public override bool TryProcess(IGdbMiLexer lexer, out IGdbMiOutputNode node)
        {
            node = null;
            if (lexer.Next() != GdbMiTokenType.Identifier) return false;

            var key = lexer.CurrentText;
            if (lexer.Next() != GdbMiTokenType.Equal) return false;
            // The '{' is only peeked, so base.TryProcess starts parsing at the brace itself.
            if (lexer.Peek() != GdbMiTokenType.LBrace) return false;
            if (!base.TryProcess(lexer, out node)) return false;
            // The name is set only after a successful base parse; on earlier failures node stays
            // null.
            node.Name = key;
            return true;
        }
    }
}
