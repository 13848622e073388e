/*
 * Marks an echoed info command as successful at once, then revokes success if any later line
 * before the prompt says the location contains no code.
 */
namespace Quaneno.USBClassLibrary.Devices.Andes.GDBParser
{
    using System;

    internal class InfoParser : ParserBase
    {
        protected override bool ParseKey(string value)
        {
            if (value.Contains("&\"info"))
            {
                Success = true;
                return true;
            }
            return false;
        }

        protected override void ParseItem(string value)
        {
            if (value.Contains("but contains no code."))
            {
                this.Success = false;
            }
        }
    }
}
