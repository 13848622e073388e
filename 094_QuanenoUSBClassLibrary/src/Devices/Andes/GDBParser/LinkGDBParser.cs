/*
 * Succeeds on the first line containing the init-script 'loaded' message. Later lines go to the
 * base ParseItem, which does nothing.
 */
namespace Quaneno.USBClassLibrary.Devices.Andes.GDBParser
{
    using System;

    internal class LinkGDBParser : ParserBase
    {
        protected override bool ParseKey(string value)
        {
            if (value.Contains("Andesgdbinit loaded"))
            {
                this.Success = true;
                return true;
            }
            return false;
        }
    }
}
