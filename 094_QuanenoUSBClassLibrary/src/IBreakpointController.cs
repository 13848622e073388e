/*
 * Breakpoints set and removed by integer address, plus conditions described by a
 * ConditionalBreakPointParameter; each call returns bool.
 */
using Quaneno.Bin.Core;

namespace Quaneno.USBClassLibrary
{
    public interface IBreakpointController
    {
        bool AddBreakPoint(int address);

        bool RemoveBreakPoint(int address);


        bool SetBreakPointCondition(ConditionalBreakPointParameter parameter);
    }
}
