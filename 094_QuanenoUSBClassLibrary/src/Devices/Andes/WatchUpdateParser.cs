/*
 * Configures the inherited parser with one visitor that sets Info.WatchUpdateList from a
 * changelist.
 */
using System.Collections.Generic;

namespace Quaneno.USBClassLibrary.Devices.Andes
{
    internal class WatchUpdateParser : GDBInfoParser
    {
        public WatchUpdateParser()
        {
            Visitors = new List<GdbMiOutputWalker>
            {
                new watchUpdateVisitor(Info)
            };
        }
    }
}
