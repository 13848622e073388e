/*
 * Configures the inherited parser with one visitor that adds watch entries to Info.WatchList.
 */
using System.Collections.Generic;

namespace Quaneno.USBClassLibrary.Devices.Andes
{
    internal class WatchParser : GDBInfoParser
    {
        public WatchParser()
        {
            Visitors = new List<GdbMiOutputWalker>
            {
                new watchVisitor(Info)
            };
        }
    }
}
