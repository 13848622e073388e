/*
 * Control-flow exception for a continue, carrying its source location and the message code E00050.
 */
using Quaneno.Assembly.Asm.Exceptions;

namespace Quaneno.Assembly.Asm.NY45.Exceptions
{
    internal class ContinueException : ControlFlowException
    {
        public ContinueException(ISrcLoc srcLoc)
            :base(srcLoc, MessageCode.E00050)
        {
        }
    }
}
