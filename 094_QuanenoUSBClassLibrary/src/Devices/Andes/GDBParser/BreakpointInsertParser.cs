/*
 * Treats a single ^done,bkpt={ result line as the whole reply. It parses the line as breakpoint
 * data, keeps the first breakpoint if there is one, and marks success even when none was parsed.
 */
namespace Quaneno.USBClassLibrary.Devices.Andes.GDBParser
{
    using System;

    internal class BreakpointInsertParser : ParserBase
    {
        public BreakPointInfo Breakpoint { get; private set; }

        private string BKPT => "^done,bkpt={";

        protected override bool ParseKey(string value)
        {
            if (value.Contains(BKPT))
            {
                var result = ParseMessage(value, DebugInfoType.BreakPoint);
                if (result.BreakpointList != null && 0<result.BreakpointList.Count)
                {
                    Breakpoint = result.BreakpointList[0];
                }
                Success = true;
                return true;
            }
            return false;
        }
    }
}
