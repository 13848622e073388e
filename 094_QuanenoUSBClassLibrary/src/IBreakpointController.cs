using Quaneno.Bin.Core;
using NYDevices.LicenseWriter;

namespace Quaneno.USBClassLibrary
{
    /// <summary>
    /// Breakpoints by address; the bool result reports success.
    /// </summary>
    public interface IBreakpointController
    {
        bool AddBreakPoint(int address);

        bool RemoveBreakPoint(int address);


        bool SetBreakPointCondition(ConditionalBreakPointParameter parameter);
    }
}
