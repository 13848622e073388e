/*
 * Prints every entry of the file's symbol table under a title that names the table and gives its
 * count. Each row has the index, value, size, type, binding, section index and name, with the name
 * resolved through Strtab. Execute resets the shared builder and reads the entry count once before
 * the loop.
 */
using System;
using System.Globalization;
using System.Text;

using Quaneno.ElfFormat;
using Quaneno.ElfFormat.Core;
using Quaneno.ElfFormat.Sections;

using Quaneno.Util;

namespace Quaneno.ReadElf.Commands
{
    internal class SymbolCommand : IElfFileCommand
    {
        #region IElfFileCommand Members

        public IResult Execute(ElfFile elfFile)
        {
            _sb = new StringBuilder();
            int entryCnt = elfFile.Symtab.Count;
            ShowTitle(elfFile.Symtab);
            for (int i = 0; i < entryCnt; i++)
            {
                // The row index is right-aligned in 6 characters and followed by a colon, matching
                // the "Num" header.
                _sb.AppendFormat("{0,6}:", i);
                Show(elfFile.Symtab[i], elfFile.Strtab);
            }

            return new Result(_sb.ToString());
        }

        #endregion

        private void ShowTitle(SymbolTable symtab)
        {
            _sb.AppendLine();
            _sb.AppendFormat("Symbol table '{0}' contains {1} entries: ", symtab.Name, symtab.Count);
            _sb.AppendLine();

            _sb.AppendFormat("{0,6}:", "Num");
            _sb.Append(" ");
            _sb.AppendFormat("{0,8}", "Value");
            _sb.AppendFormat("{0,6}", "Size");
            _sb.Append(" ");
            _sb.AppendFormat("{0,-9}", "Type");
            _sb.AppendFormat("{0,-7}", "Bind");
            _sb.AppendFormat("{0,5}", "Ndx");
            _sb.Append(" ");
            _sb.AppendFormat("{0}", "Name");
            _sb.AppendLine();
        }

        private void Show(SymbolEntry entry, StringTable strtab)
        {
            _sb.Append(" ");
            // The value prints as 8 zero-padded hex digits, e.g. 4096 gives "00001000".
            _sb.AppendFormat("{0,8:x8}", entry.Value);
            // The size is decimal, right-aligned in 6 characters.
            _sb.AppendFormat("{0,6}", entry.Size);
            _sb.Append(" ");
            _sb.AppendFormat("{0,-9}", EnumEx.GetDescription(entry.Type));
            _sb.AppendFormat("{0,-7}", EnumEx.GetDescription(entry.Bind));
            // Reserved section indices print by name; ordinary ones print as numbers.
            _sb.AppendFormat("{0,5}", GetSectionIdxName(entry.Shndx));
            _sb.Append(" ");
            _sb.AppendFormat("{0}", strtab[entry.Name]);
            _sb.AppendLine();
        }

        private string GetSectionIdxName(int shndx)
        {
            // IsDefined is true only when shndx equals a declared member of SpecialSectionIndexes,
            // and it requires that enum's underlying type to be int, or it throws
            // ArgumentException.
            if (Enum.IsDefined(typeof(SpecialSectionIndexes), shndx))
            {
                return EnumEx.GetDescription((SpecialSectionIndexes)shndx);
            }
            // An ordinary index prints in decimal with the invariant culture, e.g. 3 gives "3".
            return shndx.ToString(CultureInfo.InvariantCulture);
        }

        private StringBuilder _sb;
    }
}
