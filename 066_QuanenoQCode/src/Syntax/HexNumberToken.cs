/*
 * NumberToken subclass that only forwards its text and location.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Syntax
{
    public class HexNumberToken : NumberToken
    {

        public HexNumberToken(string text, Location location) : base(text, location)
        {
        }
    }
}
