/*
 * Prints relocation sections in a fixed order: all Rel-type sections, then Rela, then NyRel. Each
 * section gets a title, a column header, one row per entry and a blank line. Rel and Rela rows
 * resolve the entry's symbol through the file's Symtab and Strtab. NyRel rows instead look up an
 * expression in the first ExprTable section and print its text through ExprSymFinder. Execute
 * stores the builder and the file in fields shared by every helper, so the helpers are only
 * meaningful after Execute has set them.
 */
using System.Text;

using Quaneno.ElfFormat;
using Quaneno.ElfFormat.Core;
using Quaneno.ElfFormat.Sections;
using Quaneno.Util;

namespace Quaneno.ReadElf.Commands
{
    internal class RelocCommand : IElfFileCommand
    {
        #region IElfFileCommand Members

        public IResult Execute(ElfFile elfFile)
        {
            _sb = new StringBuilder();

            file = elfFile;
            // Each loop casts by section type, assuming the type tag matches the section class the
            // parser created.
            foreach (Section sec in file.GetSectionByType(ElfSectionType.Rel))
            {
                ShowRelSection((RelocSection)sec);
            }

            foreach (Section sec in file.GetSectionByType(ElfSectionType.Rela))
            {
                ShowRelASection((RelASection)sec);
            }

            foreach (Section sec in file.GetSectionByType(ElfSectionType.NyRel))
            {
                ShowNyRelSection((NyRelSection)sec);
            }

            return new Result(_sb.ToString());
        }

        #endregion

        #region Private 

        /// <summary>
        /// Rela rows carry every Rel column plus the left shift, right shift and size columns.
        /// </summary>
        private void ShowRelASection(RelASection section)
        {
            ShowRelaTitle(section);
            int entryCnt = section.RelEnties.Count;
            for (int i = 0; i < entryCnt; i++)
            {
                RelAEntry rel = section.RelEnties[i];
                ShowRelaItem(rel);
            }
            _sb.AppendLine();
        }

        private void ShowRelaTitle(Section section)
        {
            _sb.AppendLine("relocation section with append info.");
            _sb.AppendFormat("section name: {0}", section.Name);
            _sb.AppendLine();
            // The header widths match the row formats in ShowRelaItem so the columns line up.
            _sb.AppendFormat("{0,-8}", "Offset");
            _sb.Append(" ");
            _sb.AppendFormat("{0,-8}", "Info");
            _sb.Append(" ");
            _sb.AppendFormat("{0,-17}", "Type");
            _sb.Append(" ");
            _sb.AppendFormat("{0,-8}", "Value");
            _sb.Append(" ");
            _sb.AppendFormat("{0,2}", "L");
            _sb.Append(" ");
            _sb.AppendFormat("{0,2}", "R");
            _sb.Append(" ");
            _sb.AppendFormat("{0,2}", "sz");
            _sb.Append(" ");
            _sb.AppendFormat("{0}", "Name");
            _sb.AppendLine();
        }

        private void ShowRelaItem(RelAEntry entry)
        {
            _sb.AppendFormat("{0:x8}", entry.Offset);
            _sb.Append(" ");
            // The Info column joins the symbol index as 6 hex digits and the type as 2 hex digits.
            // For example, symbol 3 with type 1 prints "00000301". An index wider than 6 digits
            // widens the column.
            _sb.AppendFormat("{0:x6}", entry.InfoSymbol);
            _sb.AppendFormat("{0:x2}", (int)entry.InfoType);
            _sb.Append(" ");
            // The type name is the enum member's description from EnumEx.
            _sb.AppendFormat("{0,-17}", EnumEx.GetDescription(entry.InfoType));
            _sb.Append(" ");
            // The same symbol index selects the Symtab entry for both the Value column and the
            // Name column.
            _sb.AppendFormat("{0:x8}", file.Symtab[entry.InfoSymbol].Value);
            _sb.Append(" ");
            _sb.AppendFormat("{0, 2}", entry.LshiftCnt);
            _sb.Append(" ");
            _sb.AppendFormat("{0, 2}", entry.RshiftCnt);
            _sb.Append(" ");
            _sb.AppendFormat("{0, 2}", entry.Size);
            _sb.Append(" ");
            // The entry's Name is a key into Strtab, so the name takes two lookups.
            _sb.AppendFormat("{0}", file.Strtab[file.Symtab[entry.InfoSymbol].Name]);
            _sb.AppendLine();
        }

        private void ShowRelSection(RelocSection section)
        {
            ShowRelTitle(section);
            // Rel sections are read through Count and an indexer, unlike Rela sections, which
            // expose a RelEnties list.
            int entryCnt = section.Count;
            for (int i = 0; i < entryCnt; i++)
            {
                RelEntry rel = section[i];
                ShowRelItem(rel);
            }
            _sb.AppendLine();
        }

        private void ShowRelTitle(RelocSection section)
        {
            _sb.AppendLine("relocation section.");
            _sb.AppendFormat("section name: {0}", section.Name);
            _sb.AppendLine();
            _sb.AppendFormat("{0,-8}", "Offset");
            _sb.Append(" ");
            _sb.AppendFormat("{0,-8}", "Info");
            _sb.Append(" ");
            _sb.AppendFormat("{0,-17}", "Type");
            _sb.Append(" ");
            _sb.AppendFormat("{0,-8}", "Value");
            _sb.Append(" ");
            _sb.AppendFormat("{0}", "Name");
            _sb.AppendLine();
        }

        private void ShowRelItem(RelEntry entry)
        {
            // Rel rows are the same as Rela rows without the shift and size columns.
            _sb.AppendFormat("{0:x8}", entry.Offset);
            _sb.Append(" ");
            _sb.AppendFormat("{0:x6}", entry.InfoSymbol);
            _sb.AppendFormat("{0:x2}", (int)entry.InfoType);
            _sb.Append(" ");
            _sb.AppendFormat("{0,-17}", EnumEx.GetDescription(entry.InfoType));
            _sb.Append(" ");
            _sb.AppendFormat("{0:x8}", file.Symtab[entry.InfoSymbol].Value);
            _sb.Append(" ");
            _sb.AppendFormat("{0}", file.Strtab[file.Symtab[entry.InfoSymbol].Name]);
            _sb.AppendLine();
        }

        private void ShowNyRelSection(NyRelSection section)
        {
            // The lookup repeats for each NyRel section. Without an expression table, only a
            // message is written and that section's title and entries are skipped.
            Section[] exprSections = file.GetSectionByType(ElfSectionType.ExprTable);
            if (exprSections.Length == 0)
            {
                _sb.AppendLine("not found expression table.");
                return;
            }
            // Only the first expression table is used for every NyRel entry.
            var exprTable = (ExprTable)exprSections[0];
            var symFinder = new ExprSymFinder(file);
            ShowNyRelTitle(section);
            int entryCnt = section.Count;
            foreach (NyRelEntry rel in section)
            {
                ShowNyRelItem(rel, exprTable, symFinder);
            }
            _sb.AppendLine();
        }

        private void ShowNyRelItem(NyRelEntry entry, ExprTable exprTable, ExprSymFinder symFinder)
        {
            // InfoExprOffset is the same offset key that ExprCommand prints beside each
            // expression.
            IExpr expr = exprTable.GetExprByOffset(entry.InfoExprOffset);
            _sb.AppendFormat("{0:x8}", entry.Offset);
            _sb.Append(" ");
            _sb.AppendFormat("{0,-17}", EnumEx.GetDescription(entry.InfoType));
            _sb.Append(" ");
            // The expression text stands in for the Info, Value and Name columns of the other two
            // kinds.
            _sb.AppendFormat("{0}", expr.GetText(symFinder));
            _sb.AppendLine();
        }

        private void ShowNyRelTitle(NyRelSection section)
        {
            _sb.AppendLine("quaneno relocation section.");
            _sb.AppendFormat("section name: {0}", section.Name);
            _sb.AppendLine();
            _sb.AppendFormat("{0,-8}", "Offset");
            _sb.Append(" ");
            _sb.AppendFormat("{0,-17}", "Type");
            _sb.Append(" ");
            _sb.AppendFormat("{0}", "Expression");
            _sb.AppendLine();
        }

        private StringBuilder _sb;
        private ElfFile file;

        #endregion
    }
}
