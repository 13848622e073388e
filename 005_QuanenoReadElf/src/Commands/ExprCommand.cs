/*
 * Lists every entry of the first ExprTable-type section as an 8-digit hex offset followed by the
 * expression's text. Symbol references in the text are resolved through an ExprSymFinder. Execute
 * resets the shared builder and file fields on each call, and the helpers depend on both being set
 * first. Only the first table is printed. When there are more, a note is appended after it.
 */
using System.Collections.Generic;
using System.Text;

using Quaneno.ElfFormat;
using Quaneno.ElfFormat.Sections;

namespace Quaneno.ReadElf.Commands
{
    internal class ExprCommand : IElfFileCommand
    {
        #region IElfFileCommand Members

        public IResult Execute(ElfFile elfFile)
        {
            _sb = new StringBuilder();
            file = elfFile;
            Section[] exprSections = file.GetSectionByType(ElfSectionType.ExprTable);
            if (exprSections.Length == 0)
            {
                return new Result("no expression section.");
            }

            // The cast assumes any section of type ExprTable is an ExprTable instance.
            var exprTable = (ExprTable)exprSections[0];
            ShowExprTable(exprTable);
            if (exprSections.Length > 1)
            {
                // The extra tables are not printed; only this one-line note is added after the
                // first table's listing.
                _sb.AppendLine("more than on expression section.");
            }
            return new Result(_sb.ToString());
        }

        #endregion

        private void ShowExprTable(ExprTable exprTable)
        {
            // One finder is built per table and reads the file's Symtab and Strtab for every
            // expression in it.
            var symFinder = new ExprSymFinder(file);

            ShowTitle(exprTable);
            foreach (KeyValuePair<int, IExpr> item in exprTable.GetExprs())
            {
                ShowExprItem(item.Key, item.Value, symFinder);
            }

            _sb.AppendLine();
        }

        #region privates

        private void ShowTitle(ExprTable exprTable)
        {
            _sb.AppendLine("quaneno expression section.");
            _sb.AppendFormat("section name: {0}", exprTable.Name);
            _sb.AppendLine();

            _sb.AppendFormat("{0,8} ", "offset");
            _sb.AppendFormat("{0} ", "expression");

            _sb.AppendLine();
        }

        private void ShowExprItem(int offset, IExpr expr, ExprSymFinder symFinder)
        {
            // The key is the expression's offset in the table, e.g. 26 prints as "0000001a".
            _sb.AppendFormat("{0:x8} ", offset);
            _sb.Append(expr.GetText(symFinder));
            _sb.AppendLine();
        }

        private StringBuilder _sb;
        private ElfFile file;

        #endregion
    }
}
