/*
 * Prints every section listed under SectionName.Note in turn. Each one gets a title with its file
 * offset and length as 8-digit hex, a column header, one row per note item and a closing blank
 * line. Execute resets the shared builder before the loop, and both helpers append to it.
 */
using System.Text;

using Quaneno.ElfFormat;
using Quaneno.ElfFormat.Sections;
using Quaneno.ElfFormat.Sections.Note;

namespace Quaneno.ReadElf.Commands
{
    internal class NoteCommand : IElfFileCommand
    {
        #region IElfFileCommand Members

        public IResult Execute(ElfFile elfFile)
        {
            _sb = new StringBuilder();

            foreach (Section sec in elfFile.GetSection(SectionName.Note))
            {
                // The cast assumes every section under this name is a NoteSection; any other kind
                // throws InvalidCastException.
                ProcessSection((NoteSection)sec);
            }

            return new Result(_sb.ToString());
        }

        private void ProcessSection(NoteSection section)
        {
            // Header.Offset and Header.Size print as zero-padded 8-digit hex, e.g. 64 gives
            // "0x00000040".
            _sb.AppendFormat("Displaying notes found at file offset 0x{0:x8} with length 0x{1:x8}:",
                section.Header.Offset, section.Header.Size);
            _sb.AppendLine();
            _sb.AppendFormat("  {0,-16}", "Owner");
            _sb.AppendFormat("{0,-10}", "DataSize");
            _sb.Append("       ");
            _sb.Append("Description");
            _sb.AppendLine();

            foreach (INoteItem item in section.Items)
            {
                ProcessItem(item);
            }
            _sb.AppendLine();
        }

        private void ProcessItem(INoteItem item)
        {
            // Each row has the owner name padded to 20, the description size as "0x" plus 8 hex
            // digits (e.g. 20 gives 0x00000014), seven spaces, then the item's own description
            // text.
            _sb.AppendFormat("  {0,-20}", item.Name);
            _sb.AppendFormat("0x{0:x8}", item.DescriptionSize);
            _sb.Append("       ");
            _sb.Append(item.ToDescriptionStr());
            _sb.AppendLine();
        }

        #endregion

        private StringBuilder _sb;
    }
}
