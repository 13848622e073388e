/*
 * Tracks a load command by extending the wait as output arrives. Each later line containing 'load'
 * adds 1000 Wait polls (50 s). A 'download' line also contains 'load', so it adds 5000 polls (250
 * s). A 'Start address' line marks success.
 */
namespace Quaneno.USBClassLibrary.Devices.Andes.GDBParser
{
    using System;

    internal class LoadParser : ParserBase
    {
        protected override void ParseItem(string value)
        {
            if (value.Contains("load"))
            {
                LifeTime += 1000;
            }
            if (value.Contains("download"))
            {
                LifeTime += 4000;
            }
            if (value.Contains("Start address"))
            {
                Success = true;
            }
        }

        protected override bool ParseKey(string value)
        {
            return value.Contains("&\"load");
        }


    }
}
