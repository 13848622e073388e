/*
 * Runs the DWARF info, line and macro commands on one ELF file, in that order, and joins their
 * text.
 */
using System.Linq;
using System.Text;
using Quaneno.Core;
using Quaneno.ElfFormat;
using Quaneno.ElfFormat.DwarfFormat;

namespace Quaneno.ReadElf.Commands
{
    class DwarfAllCommand : IElfFileCommand
    {
        #region IElfFileCommand Members

        public IResult Execute(ElfFile elfFile)
        {
            var commands = new IElfFileCommand[] { new DwarfInfoCommand(), new DwarfLineCommand(), new DwarfMacroCommand()};
            StringBuilder sb = new StringBuilder();
            // Select is lazy, so each command runs only when the loop reaches it, and breaking
            // after an unsuccessful result keeps the rest from running. Null results are skipped,
            // and the joined Result is always marked successful.
            var rs = commands.Select(command => command.Execute(elfFile));
            foreach (var result in rs)
            {
                if (result != null)
                    sb.Append(result);

                if (result != null && !result.Success)
                    break;
            }
            return new Result(sb.ToString());
        }
        #endregion
    }
}
