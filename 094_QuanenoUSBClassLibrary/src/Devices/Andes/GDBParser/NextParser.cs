/*
 * Matches only the exact echo of a next command, and succeeds when a following line mentions
 * running.
 */
namespace Quaneno.USBClassLibrary.Devices.Andes.GDBParser
{
    using System;

    internal class NextParser : ParserBase
    {
        protected override void ParseItem(string value)
        {
            if (value.Contains("running"))
            {
                Success = true;
            }
        }

        protected override bool ParseKey(string value)
        {
            return "&\"next\\n\"" == value;
        }
    }
}
