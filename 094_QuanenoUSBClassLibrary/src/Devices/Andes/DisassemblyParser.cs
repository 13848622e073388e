/*
 * Configures the inherited parser with one visitor that turns src_and_asm_line blocks into
 * DisassemblyList entries on its Info result.
 */
using System.Collections.Generic;

namespace Quaneno.USBClassLibrary.Devices.Andes
{
    internal class DisassemblyParser : GDBInfoParser
    {
        public DisassemblyParser()
        {
            Visitors = new List<GdbMiOutputWalker>
            {
                new src_and_asm_lineVisitor(Info)
            };
        }
    }
}
