/*
 * Trivia subclass that only forwards its text and location to Trivia.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Syntax
{
    public class Spacing : Trivia
    {
        public Spacing(string text, Location location) : base(text, location)
        {
        }
    }
}
