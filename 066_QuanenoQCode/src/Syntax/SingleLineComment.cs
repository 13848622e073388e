/*
 * Trivia subclass with no members beyond the base constructor.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Syntax
{
    public class SingleLineComment : Trivia
    {
        public SingleLineComment(string text, Location location) : base(text, location)
        {
        }
    }

}
