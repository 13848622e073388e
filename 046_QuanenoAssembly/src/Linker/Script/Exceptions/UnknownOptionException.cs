/*
 * Parser error for an unrecognized linker-script option, raised at its source location with the
 * option's text.
 */
using QUT.Gppg;
using Quaneno.Assembly.Linker.Script.Parser;

namespace Quaneno.Assembly.Linker.Script.Exceptions
{
    internal class UnknownOptionException : ParserException
    {
        public UnknownOptionException(LexLocation lexLocation, string str) : base(lexLocation, string.Format("unknown option {0}", str))
        {
        }
    }
}
