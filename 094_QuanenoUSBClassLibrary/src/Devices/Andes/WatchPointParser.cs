/*
 * Configures the inherited parser with one visitor that adds wpt, hw-rwpt and hw-awpt entries to
 * Info.WatchPointList.
 */
using System.Collections.Generic;

namespace Quaneno.USBClassLibrary.Devices.Andes
{
    internal class WatchPointParser : GDBInfoParser
    {
        public WatchPointParser()
        {
            Visitors = new List<GdbMiOutputWalker>
            {
                new watchPointVisitor(Info)
            };
        }
    }
}
