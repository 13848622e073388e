/*
 * Configures the inherited parser with one visitor that stores value text in Info.Data.
 */
using System.Collections.Generic;

namespace Quaneno.USBClassLibrary.Devices.Andes
{
    internal class ValueParser : GDBInfoParser
    {
        public ValueParser()
        {
            Visitors = new List<GdbMiOutputWalker>
            {
                new valueVisitor(Info)
            };
        }
    }

}
