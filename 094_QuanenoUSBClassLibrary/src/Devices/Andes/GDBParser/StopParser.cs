/*
 * Takes the first line containing 'stopped' as a stop record. BreakpoinHit is set when that line
 * reports a breakpoint hit or a watchpoint trigger, and Location comes from parsing the same line.
 * Success is set for every matching line.
 */
namespace Quaneno.USBClassLibrary.Devices.Andes.GDBParser
{
    using System;

    internal class StopParser : ParserBase
    {
        public bool BreakpoinHit { get; private set; }
        public LocationInfo Location { get; private set; }

        protected override bool ParseKey(string value)
        {
            if (value.Contains("stopped"))
            {
                if (value.Contains("breakpoint-hit") || value.Contains("watchpoint-trigger"))
                {
                    BreakpoinHit = true;
                }
                var result = ParseMessage(value, DebugInfoType.Location);
                if (result != null)
                {
                    Location = result.Location;
                }
                Success = true;
                return true;
            }
            return false;
        }
    }

}
