/*
 * Configures the inherited parser with one visitor that sets Info.WatchChildList from a children
 * list.
 */
using System.Collections.Generic;

namespace Quaneno.USBClassLibrary.Devices.Andes
{
    internal class WatchChildParser : GDBInfoParser
    {
        public WatchChildParser()
        {
            Visitors = new List<GdbMiOutputWalker>
            {
                new watchChildrenVisitor(Info)
            };
        }
    }
}
