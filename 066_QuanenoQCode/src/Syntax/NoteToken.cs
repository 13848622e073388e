/*
 * Token with an internal constructor, so only this assembly creates it.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler;

namespace Quaneno.QCode.Syntax
{
    public class NoteToken : Token
    {
        internal NoteToken(string text, Location location) : base(text, location) { }        
    }
}
