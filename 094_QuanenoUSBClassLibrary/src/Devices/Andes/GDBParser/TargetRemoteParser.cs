/*
 * After the echoed target remote command, succeeds when a line reports that remote debugging is in
 * use.
 */
namespace Quaneno.USBClassLibrary.Devices.Andes.GDBParser
{
    class TargetRemoteParser : ParserBase
    {

        protected override void ParseItem(string value)
        {
            if (value.Contains("Remote debugging using"))
            {
                Success = true;
            }
        }

        protected override bool ParseKey(string value)
        {
            return value.Contains("&\"target remote");
        }


    }
}
