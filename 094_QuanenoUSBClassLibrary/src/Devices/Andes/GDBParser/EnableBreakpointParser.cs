/*
 * Decides an enable command's result from one line: 'No breakpoint' means failure and ^done means
 * success. Because of the check order, the failure text wins if a line holds both.
 */
namespace Quaneno.USBClassLibrary.Devices.Andes.GDBParser
{
    using System;

    internal class EnableBreakpointParser : ParserBase
    {
        protected override bool ParseKey(string value)
        {
            if (value.Contains("No breakpoint"))
            {
                Success = false;
                return true;
            }
            if (value.Contains("^done"))
            {
                Success = true;
                return true;
            }
            return false;
        }
    }
}
