/*
 * Fills a section table with one row per section, holding one column per field that yields a
 * result, then adds a header for each named field. Every field's id is first prefixed with the
 * table name.
 */
using System.Collections.Generic;
using Quaneno.Bin.Html.Xmls;

namespace Quaneno.Bin.Html.Util
{
    static class SectionTableUtil
    {
        public static void Fill(this SectionTable xmlSectionTable, IBinFileWrap binfile, IList<ISectionItem> sections, IList<IOptionField> optionSet)
        {
            foreach (var option in optionSet)
            {
                option.SetIdPrefix(xmlSectionTable.Name);
            }

            for (int i = 0; i < sections.Count; i++)
            {
                var xmlRow = new SectionTableRow();
                foreach (var field in optionSet)
                {
                    // Before each query the order is set to the zero-based section index, unlike
                    // the option table's count, which starts at 1.
                    field.SetOrder(i);

                    IResult result = field.GetOption(sections[i], binfile);
                    // A null result leaves that column out, so a row may have fewer columns than
                    // there are headers.
                    if (result == null)
                    {
                        continue;
                    }
                    xmlRow.AddColumn(new SectionTableColumn(field.GetId(), result.GetText(), result.GetRawText()));
                }

                xmlSectionTable.AddRow(xmlRow);
            }

            foreach (var option in optionSet)
            {
                var name = option.GetName();
                if (string.IsNullOrEmpty(name))
                {
                    continue;
                }

                xmlSectionTable.AddHeader(name);
            }
        }
    }
}
