/*
 * Token subclass with no members of its own; its text and location go straight to Token.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler;

namespace Quaneno.QCode.Syntax
{
    public class RawTextToken : Token
    {
        public RawTextToken(string text, Location location) : base(text, location)
        {
        }
    }
}
