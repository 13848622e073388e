/*
 * Control-flow exception for a break, carrying its source location and the code E00061.
 */
using Quaneno.Assembly.Asm.Exceptions;

namespace Quaneno.Assembly.Asm.NY45.Exceptions
{
    internal class BreakException : ControlFlowException
    {
        public BreakException(ISrcLoc srcLoc)
            :base(srcLoc, MessageCode.E00061)
        {
        }
    }
}
