/*
 * Recognises the echo of a GDB break or hbreak command, then scans the lines that follow until the
 * prompt for a breakpoint-created record and reads it into a BreakPointInfo.
 */
namespace Quaneno.USBClassLibrary.Devices.Andes.GDBParser
{
    using System;

    internal class AddBreakpointParser : ParserBase
    {
        public BreakPointInfo Breakpoint { get; private set; }

        protected override bool ParseKey(string value)
        {
            return value.Contains("&\"break") || value.Contains("&\"hbreak");
        }

        protected override void ParseItem(string value)
        {

            if (value.Contains("breakpoint-created"))
            {
                Success = true;
                var result = ParseMessage(value, DebugInfoType.BreakPoint);
                // A created record with no parsed breakpoints still counts as success, but
                // Breakpoint stays null.
                if (result.BreakpointList == null || result.BreakpointList.Count == 0)
                {
                    return;
                }
                Breakpoint = result.BreakpointList[0];
            }
        }
    }
}
