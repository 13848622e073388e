/*
 * Fills an option table from a list of fields. Each field is asked for its result against a
 * target, and each non-null result becomes a row carrying the field's name, id, texts and style.
 */
using System.Collections.Generic;
using Quaneno.Bin.Html.Xmls;

namespace Quaneno.Bin.Html.Util
{
    static class OptionTableUtil
    {
        public static void Fill(this OptionTable table, IBinFileWrap binfile, IList<IOptionField> fieldList)
        {
            // The bin file also serves as the target, and no name prefix is set.
            Fill(table, binfile, binfile, fieldList, null);
        }

        public static void Fill(this OptionTable table, IGetOptionable target, IBinFileWrap binfile, IList<IOptionField> fieldList, string prefix)
        {
            int order = 0;
            foreach (var field in fieldList)
            {
                if (prefix != null)
                {
                    field.SetNamePrefix(prefix);
                }

                // Orders start at 1 and advance only after a named field yields a result. Example:
                // a named field, an unnamed one and another named one get orders 1, 2 and 2.
                field.SetOrder(order + 1);

                var result = field.GetOption(target, binfile);
                if (result == null)
                {
                    continue;
                }

                var tableItem = new OptionTableItem(field.GetName(), field.GetId(), result.GetText(), result.GetRawText());
                tableItem.Style = field.GetStyle();
                table.AddOption(tableItem);

                if (!string.IsNullOrEmpty(field.GetName()))
                {
                    order = order + 1;
                }
            }
        }
    }
}
