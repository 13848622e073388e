/*
 * Matches the exact echo of a 'c' command. Success needs a following line exactly equal,
 * untrimmed, to ^running or to the Continuing console line.
 */
namespace Quaneno.USBClassLibrary.Devices.Andes.GDBParser
{
    internal class RunParser : ParserBase
    {

        protected override void ParseItem(string value)
        {
            if (value == "^running" || value == "~\"Continuing.\\n\"")
            {
                Success = true;
            }
        }

        protected override bool ParseKey(string value)
        {
            return "&\"c\\n\"" == value;
        }

    }
}
