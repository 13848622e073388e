/*
 * Reads the current frame from a ^done,frame result line into Location and stops key matching
 * there. Success is set even when the frame data cannot be parsed and Location stays null.
 */
namespace Quaneno.USBClassLibrary.Devices.Andes.GDBParser
{
    using System;

    internal class FrameParser : ParserBase
    {
        public LocationInfo Location { get; private set; }

        protected override bool ParseKey(string value)
        {
            if (value.Contains("^done,frame"))
            {
                var result = ParseMessage(value, DebugInfoType.Location);
                if (result != null)
                {
                    Location = result.Location;
                }
                Success = true;
                return true;
            }
            return false;
        }
    }

}
