/*
 * Maps a ROM address to a source location by scanning a line table for the first exact address
 * match. It returns a one-line span starting at column 1, or null when no entry matches.
 */
using Quaneno.ElfFormat;
using Quaneno.Assembly.Asm.Messages;
using Quaneno.Core;

namespace Quaneno.Assembly.Linker.Core
{
    internal class ElfLineNumberResolver : ILineNumberResolver
    {
        LineNumTable2 table;

        public ElfLineNumberResolver(LineNumTable2 lt)
        {
            table = lt;
        }

        public ITextLocation GetLineNumberFromRomAddr(int addr)
        {
            foreach (var line in table.LineList)
            {
                if (line.Address == addr)
                {
                    return new LineNumber(line.FileName, line.Line, 1, line.Line, 1);
                }
            }

            return null;
        }
    }

    
}
