/*
 * Shared base of the break and continue exceptions. It adds a settable source location to an
 * assembling exception created with the given message code.
 */
using Quaneno.Assembly.Asm.Exceptions;

namespace Quaneno.Assembly.Asm.NY45.Exceptions
{
    internal abstract class ControlFlowException : AssemblingException
    {
        protected ControlFlowException(ISrcLoc srcLoc, MessageCode errorCode)
            :base(errorCode)
        {
            SrcLoc = srcLoc;
        }

        public ISrcLoc SrcLoc { get; set; }
    }
}
