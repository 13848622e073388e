/*
 * Trivia subclass holding a block comment's text and source location.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Syntax
{
    public class BlockComment : Trivia
    {
        public BlockComment(string text, Location location) : base(text, location)
        {
        }
    }
}
