/*
 * Prints the section header table. A title gives the section count and the hex offset of the
 * headers, and one row per section follows in index order, each prefixed by its bracketed index.
 * Execute sets the shared builder and file fields before ShowTitle and Show append to them. Row
 * values are mostly hex in fixed-width columns that line up with the header ShowTitle writes.
 */
using System;
using System.Linq;
using System.Text;

using Quaneno.ElfFormat;

using Quaneno.Util;

namespace Quaneno.ReadElf.Commands
{
    internal class SectionsCommand : IElfFileCommand
    {
        #region IElfFileCommand Members

        public IResult Execute(ElfFile elfFile)
        {
            _sb = new StringBuilder();
            file = elfFile;
            ShowTitle(file);

            int secCount = file.SectionCount;
            for (int i = 0; i < secCount; i++)
            {
                Section item = file.GetSectionAt(i);
                // The index is right-aligned in 3 characters, e.g. 5 gives "[  5]".
                _sb.AppendFormat("[{0,3}]", i);
                _sb.Append(" ");
                Show(item);
            }

            return new Result(_sb.ToString());
        }

        #endregion
        #region privates

        private void ShowTitle(ElfFile elfFile)
        {
            // The header offset prints in hex without a "0x" prefix.
            _sb.AppendFormat("There are {0} section headers, start at offset {1:x}:",
                elfFile.SectionCount, elfFile.ElfHeader.Shoff);
            _sb.AppendLine();
            _sb.AppendLine();
            _sb.AppendLine("Section Headers:");

            _sb.AppendFormat("[{0,3}]", "Nr");
            _sb.Append(" ");
            // Fixed-width columns line up only while the values fit. A name longer than 19
            // characters pushes the rest of its row to the right.
            _sb.AppendFormat("{0,-19}", "Name");
            _sb.AppendFormat("{0, -16}", "Type");
            _sb.AppendFormat("{0,-8}", "Addr");
            _sb.Append(" ");
            _sb.AppendFormat("{0,-6}", "Off");
            _sb.Append(" ");
            _sb.AppendFormat("{0,-6}", "Size");
            _sb.Append(" ");
            _sb.AppendFormat("{0,2}", "ES");
            _sb.Append(" ");
            _sb.AppendFormat("{0,-3}", "Flg");
            _sb.Append(" ");
            _sb.AppendFormat("{0,2}", "LK");
            _sb.Append(" ");
            _sb.AppendFormat("{0,3}", "Inf");
            _sb.Append(" ");
            _sb.AppendFormat("{0,2}", "Al");
            _sb.AppendLine();
        }

        private void Show(Section sec)
        {
            _sb.AppendFormat("{0,-19}", sec.Name);
            _sb.AppendFormat("{0, -16}", EnumEx.GetDescription(sec.Header.Type));
            // Addr is zero-padded to 8 hex digits. Offset and size pad to at least 6 and widen
            // past that.
            _sb.AppendFormat("{0:x8}", sec.Header.Addr);
            _sb.Append(" ");
            _sb.AppendFormat("{0:x6}", sec.Header.Offset);
            _sb.Append(" ");
            _sb.AppendFormat("{0:x6}", sec.Header.Size);
            _sb.Append(" ");
            // EntSize prints as at least 2 hex digits, e.g. 16 gives "10".
            _sb.AppendFormat("{0:x2}", sec.Header.EntSize);
            _sb.Append(" ");
            // The flag letters from GetFlag are right-aligned in 3 characters; with no flags set,
            // the column is blank.
            _sb.AppendFormat("{0,3}", GetFlag(sec));
            _sb.Append(" ");
            _sb.AppendFormat("{0,2}", sec.Header.Link);
            _sb.Append(" ");
            _sb.AppendFormat("{0,3}", sec.Header.Info);
            _sb.Append(" ");
            _sb.AppendFormat("{0,2}", sec.Header.Addralign);
            _sb.AppendLine();
        }

        /// <summary>
        /// Concatenates the description of every SectionFlag set on the header, in enum declaration
        /// order; a flag with two names counts once.
        /// </summary>
        private string GetFlag(Section sec)
        {
            // The int[] cast works only while SectionFlag's underlying type is int; otherwise it
            // throws InvalidCastException. Descriptions are joined with no separator, so two set
            // flags give their two descriptions back to back. A member whose value is zero, if
            // declared, passes HasFlag for every header.
            return ((int[])Enum.GetValues(typeof(SectionFlag)))
                .Select(value => (SectionFlag)value)
                .Distinct()
                .Where(f => sec.Header.Flags.HasFlag(f))
                .Aggregate(string.Empty, (current, f) => current + EnumEx.GetDescription(f));
        }

        private ElfFile file;
        private StringBuilder _sb;

        #endregion
    }
}
