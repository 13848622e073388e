/*
 * Token type for identifiers; it adds nothing to the base Token.
 */
namespace Quaneno.Assembly.Asm.Parser
{
    internal class IdToken : Token
    {
        public IdToken(ISrcLoc loc, string text)
            : base(loc, text)
        {
        }
    }
}
