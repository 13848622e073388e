/*
 * Trivia subclass for newlines that passes its text and location to its base.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Syntax
{
    public class Newline : Trivia
    {
        public Newline(string text, Location location) : base(text, location)
        {
        }
    }
}
