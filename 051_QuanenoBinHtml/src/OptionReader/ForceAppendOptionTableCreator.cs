/*
 * Builds option table rows for a fixed set of four display items: package test mode, its input
 * pin, its output pin and the program checksum. CreateTableItem asks the option getter for the
 * fields of these items. CreateTabelItemFromBinFile then reads each field's option from the binary
 * file. Items whose option comes back null are dropped, so the result can hold fewer than four
 * rows.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.OptionFields;
using Quaneno.Bin.Html.Xmls;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Bin.Html.OptionReader
{
    /// <summary>
    /// FORCE_APPEND対応を無しにした場合は、ここを使う
    /// （Auto生成テーブルより優先される）
    /// </summary>
    class ForceAppendOptionTableCreator : ICustomOptionTableCreator
    {
        private readonly IOptionGetter _opget;

        public ForceAppendOptionTableCreator(IOptionGetter opget)
        {
            this._opget = opget;
        }

        public OptionTableItem CreateTabelItemFromBinFile(IBinFileWrap binfile, IOptionField field)
        {
            // The same binary file is passed as both arguments of GetOption.
            var opt = field.GetOption(binfile, binfile);

            if (opt == null)
            {
                // A null row tells CreateTableItem to skip this field instead of adding an empty
                // entry.
                return null;
            }

            var i = new OptionTableItem(field.GetName(), field.GetId(), opt.GetText(), opt.GetRawText())
            {
                Style = field.GetStyle()
            };

            return i;
        }

        public IEnumerable<OptionTableItem> CreateTableItem(IBinFileWrap binfile)
        {
            // The order of this array sets the order of the rows in the returned list.
            var displayItem = new DP[]
                {
                DP.MO_PackageTestMode, DP.MO_PackageTestModeInputPin, DP.MO_PackageTestModeOutputPin, DP.MO_ProgramChecksum
                };

            var fields = _opget.Get(displayItem.ToList());

            var tableitems = new List<OptionTableItem>();

            foreach (var field in fields)
            {
                var tableitem = CreateTabelItemFromBinFile(binfile, field);

                if (tableitem != null)
                {
                    tableitems.Add(tableitem);
                }
            }

            return tableitems;
        }
    }
}
