/*
 * Reports the file type, the entry point in hex, and the program header count with its offset. All
 * of these are read from the parsed ElfHeader only.
 */
using System.Text;

using Quaneno.ElfFormat;
using Quaneno.ElfFormat.Core;

namespace Quaneno.ReadElf.Commands
{
    /// <summary>
    /// Prints where the program header table is; the ELF reader keeps no program header entries.
    /// </summary>
    internal partial class SegmentCommand : IElfFileCommand
    {
        #region IElfFileCommand Members

        public IResult Execute(ElfFile elfFile)
        {
            ElfHeader header = elfFile.ElfHeader;
            var sb = new StringBuilder();
            sb.AppendFormat("Elf file type is {0}", header.Type).AppendLine();
            sb.AppendFormat("Entry point 0x{0:x}", header.Entry).AppendLine();
            // A Phnum of zero selects the no-headers message. Otherwise the count and Phoff print
            // in decimal, e.g. Phnum 2 and Phoff 52 give "There are 2 program headers, starting at
            // offset 52".
            if (header.Phnum == 0)
            {
                sb.AppendLine("There are no program headers in this file.");
            }
            else
            {
                sb.AppendFormat("There are {0} program headers, starting at offset {1}", header.Phnum, header.Phoff).AppendLine();
            }
            return new Result(sb.ToString());
        }

        #endregion
    }
}
