/*
 * After an echoed delete command, succeeds once a breakpoint-deleted notification appears before
 * the prompt.
 */
namespace Quaneno.USBClassLibrary.Devices.Andes.GDBParser
{
    using System;

    internal class RemoveBreakpointParser : ParserBase
    {
        protected override bool ParseKey(string value)
        {
            return value.Contains("&\"delete");
        }

        protected override void ParseItem(string value)
        {
            if (value.Contains("breakpoint-deleted"))
            {
                Success = true;
            }
        }

    }
}
