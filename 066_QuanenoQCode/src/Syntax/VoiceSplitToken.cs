/*
 * Token subclass that only forwards its text and location to Token.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Syntax
{
    public class VoiceSplitToken : Token
    {
        public VoiceSplitToken(string text, Location location) : base(text, location)
        {
        }
    }
}
