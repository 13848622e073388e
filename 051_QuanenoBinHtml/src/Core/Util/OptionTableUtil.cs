/*
 * Fills an OptionTable from a list of option fields, reading each field's result and appending one
 * item per non-null result with the field's name, id, text, raw text and style.
 */
using System.Collections.Generic;
using Quaneno.Bin.Html.Core.Xmls;

namespace Quaneno.Bin.Html.Core.Util
{
    static class OptionTableUtil
    {
        /// <summary>
        /// Uses the wrapped file both as the target and as the option source, with no name prefix.
        /// </summary>
        public static void Fill(this OptionTable table, IBinFileWarp binfile, IList<IOptionField> fieldList)
        {
            table.Fill(binfile, binfile, fieldList, null);
        }

        public static void Fill(this OptionTable table, IGetOptionable target, IBinFileWarp binfile, IList<IOptionField> fieldList, string prefix)
        {
            // The counter i advances only for named fields that produced a result, and each field
            // is given order i + 1 before it is read. For example, fields A (named), B (null
            // result), C (empty name) and D (named) get orders 1, 2, 2 and 2; B is skipped, and C
            // is added but does not advance the count.
            int i = 0;
            foreach (var field in fieldList)
            {
                // A null prefix leaves each field's prefix as it was.
                if (prefix != null)
                    field.SetNamePrefix(prefix);

                field.SetOrder(i + 1);

                var result = field.GetOption(target, binfile);
                if (result == null)
                {
                    continue;
                }

                var item = new OptionTableItem(field.GetName(), field.GetId(), result.GetText(), result.GetRawText());
                item.Style = field.GetStyle(); //BMA001
                table.AddOption(item);
                if (!string.IsNullOrEmpty(field.GetName()))
                {
                    i++;
                }
            }
        }
    }
}
