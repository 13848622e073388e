/*
 * Configures the inherited parser with argument and local visitors that both append into the same
 * Info.VariableInfo list.
 */
using System.Collections.Generic;

namespace Quaneno.USBClassLibrary.Devices.Andes
{
    internal class VariableParser : GDBInfoParser
    {
        public VariableParser()
        {
            Visitors = new List<GdbMiOutputWalker>
            {
                new argumentsVisitor(Info),
                new localsVisitor(Info)
            };
        }
    }
}
