/*
 * Turns an assembler message into a console error. Each location keeps only its file, start line
 * and start column. The severity becomes a flag that is true only for ERROR.
 */
using System.Collections.Generic;
using Quaneno.Tools.Nyasm;

namespace Quaneno.Assembly.Asm.Util
{
    public static class AsmMessageUtil
    {
        public static NyasmConsoleError ToConsoleError(this IAsmMessage msg)
        {
            var locs = new List<NyasmLocation>();
            foreach (var loc in msg.Locations)
            {
                locs.Add(new NyasmLocation(loc.File, loc.StartLine, loc.StartCol));
            }

            // The second constructor argument is always zero here.
            return new NyasmConsoleError(msg.Severity == AsmMsgSeverity.ERROR, 0, msg.Message, locs);
        }
    }
}
