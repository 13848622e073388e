/*
 * Token type for reserved words, such as the "=" that string assignment nodes insert.
 */
namespace Quaneno.Assembly.Asm.Parser
{
    internal class ReservedWordToken : Token
    {
        public ReservedWordToken(ISrcLoc loc, string text)
            : base(loc, text)
        {
        }
    }
}
