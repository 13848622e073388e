/*
 * After the echoed reset-and-hold command, succeeds when a later line reports the current
 * privilege level.
 */
namespace Quaneno.USBClassLibrary.Devices.Andes.GDBParser
{
    using System;

    internal class ResetHoldParser : ParserBase
    {

        protected override void ParseItem(string value)
        {
            if (value.Contains("Current privilege level"))
            {
                Success = true;
            }
        }

        protected override bool ParseKey(string value)
        {
            return value.Contains("&\"reset-and-hold");
        }

    }
}
