/*
 * Fills a section table with one row per section and one column per field that returns a result
 * for that section. The headers are added last.
 */
using System.Collections.Generic;
using Quaneno.Bin.Html.Core.Xmls;

namespace Quaneno.Bin.Html.Core.Util
{
    static class SectionTableUtil
    {
        public static void Fill(this SectionTable xmlSectionTable, IBinFileWarp binfile, IList<ISectionItem> sections, IList<IOptionField> optionSet)
        {
            // Every field gets the table's name as its id prefix before any row is read.
            foreach (var fetcher in optionSet)
            {
                fetcher.SetIdPrefix(xmlSectionTable.Name);
            }
            for (int sectionIndex = 0; sectionIndex < sections.Count; sectionIndex++)
            {
                var row = new SectionTableRow();
                foreach (var fetcher in optionSet)
                {
                    // Each field is given the row index before it is read for that section.
                    fetcher.SetOrder(sectionIndex);
                    var result = fetcher.GetOption(sections[sectionIndex], binfile);
                    // A field that returns null adds no column, so rows can end up with different
                    // column counts.
                    if (result != null)
                    {
                        row.AddColumn(new SectionTableColumn(fetcher.GetId(), result.GetText(), result.GetRawText()));
                    }
                }
                xmlSectionTable.AddRow(row);
            }
            // Headers are read only after all rows, so any name changes made during reads, as by
            // HideRule or HideOptionName, are already in place. Empty or null names add no header.
            foreach (var fetcher in optionSet)
            {
                var headerName = fetcher.GetName();
                if (string.IsNullOrEmpty(headerName)) continue;
                xmlSectionTable.AddHeader(headerName);
            }
        }
    }

}
