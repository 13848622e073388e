/*
 * Every line pads the label to 35 characters left-aligned, so all values start in the same column.
 * Entry point and flags print as hex with a "0x" prefix. Header offsets and sizes print in decimal
 * with a unit note. All values are read from the already parsed ElfHeader.
 */
using System.Text;

using Quaneno.ElfFormat;
using Quaneno.ElfFormat.Core;

namespace Quaneno.ReadElf.Commands
{
    /// <summary>
    /// Prints the ELF file header, one field a line.
    /// </summary>
    internal partial class FileHeaderCommand : IElfFileCommand
    {
        #region IElfFileCommand Members

        public IResult Execute(ElfFile elfFile)
        {
            ElfHeader header = elfFile.ElfHeader;
            var sb = new StringBuilder();
            sb.AppendLine("ELF Header:");
            // For example, "Class:" is followed by 29 spaces before the value.
            sb.AppendFormat("  {0,-35}{1}", "Class:", header.Iden.ei_class).AppendLine();
            sb.AppendFormat("  {0,-35}{1}", "Data:", header.Iden.ei_data).AppendLine();
            // This first Version comes from the identification bytes; the later Version line shows
            // the header's own Version field.
            sb.AppendFormat("  {0,-35}{1}", "Version:", header.Iden.ei_version).AppendLine();
            sb.AppendFormat("  {0,-35}{1}", "Type:", header.Type).AppendLine();
            sb.AppendFormat("  {0,-35}{1}", "Machine:", header.Machine).AppendLine();
            sb.AppendFormat("  {0,-35}{1}", "Version:", header.Version).AppendLine();
            // For example, an Entry of 4096 prints as "0x1000", with no leading zeros.
            sb.AppendFormat("  {0,-35}0x{1:x}", "Entry point address:", header.Entry).AppendLine();
            sb.AppendFormat("  {0,-35}{1} (bytes into file)", "Start of program headers:", header.Phoff).AppendLine();
            sb.AppendFormat("  {0,-35}{1} (bytes into file)", "Start of section headers:", header.Shoff).AppendLine();
            // Flags is cast to int so the x specifier formats a plain integer, e.g. a value of 5
            // prints as "0x5".
            sb.AppendFormat("  {0,-35}0x{1:x}", "Flags:", (int)header.Flags).AppendLine();
            sb.AppendFormat("  {0,-35}{1} (bytes)", "Size of this header:", header.Ehsize).AppendLine();
            sb.AppendFormat("  {0,-35}{1} (bytes)", "Size of program headers:", header.Phentsize).AppendLine();
            // The program header count prints in decimal with no unit.
            sb.AppendFormat("  {0,-35}{1}", "Number of program headers:", header.Phnum).AppendLine();
            sb.AppendFormat("  {0,-35}{1} (bytes)", "Size of section headers:", header.Shentsize).AppendLine();
            sb.AppendFormat("  {0,-35}{1}", "Number of section headers:", header.Shnum).AppendLine();
            // This prints the index of the section that holds section names.
            sb.AppendFormat("  {0,-35}{1}", "Section header string table index:", header.Shstrndx).AppendLine();
            return new Result(sb.ToString());
        }

        #endregion
    }
}
