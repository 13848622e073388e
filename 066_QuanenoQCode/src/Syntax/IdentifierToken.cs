/*
 * Token for a name. Name returns the source text exactly as written, and IsReserved is false
 * whatever that text is.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Syntax
{
    public class IdentifierToken : Token, IElement, IKeywordToken
    {
        public IdentifierToken(string text, Location location) : base(text, location)
        {
        }

        public string Name
        {
            get
            {
                return OriginalText;
            }
        }

        public override bool IsReserved
        {
            get
            {
                return false;
            }
        }
    }

}
