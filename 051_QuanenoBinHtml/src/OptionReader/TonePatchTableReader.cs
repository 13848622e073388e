/*
 * Adds a tone patch table element under the XML document's first child when the IC option names
 * tone patch columns. For each listed item, CreateTableNode reads a list of values from the binary
 * file and adds a column header. It then builds one row per index of the first value list found,
 * and CreateRow fills one cell from each value list. Only the Tone1 and Tone2 patch items map to
 * binary options, and no table is produced when neither yields values.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.XmlLoader;
using Quaneno.Bin.Html.Xmls;
using Quaneno.Util;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Quaneno.Bin.Html.OptionReader
{
    /// <summary>
    /// Tone Patch Table リーダー
    /// </summary>
    class TonePatchTableReader : IXmlModifier
    {
        /// <summary>  あまり意味のない変数。nyasmとnynlを区別しない。 </summary>
        private readonly IcOption _icOption;

        /// <summary> オプション取得クラス </summary>
        private readonly IOptionGetter _opget;

        /// <summary>
        /// The option getter is stored but not read by these methods.
        /// </summary>
        public TonePatchTableReader(IcOption icOption, IOptionGetter opget)
        {
            this._icOption = icOption;
            this._opget = opget;
        }

        public void ModifyXml(XmlDocument xml, IBinFileWrap binfile)
        {
            // A null column list means no table is added at all.
            if (_icOption.TonePatchTable != null)
            {
                var node = CreateTableNode(xml, binfile);

                // CreateTableNode returns null when none of the listed items produced a value
                // list.
                if (node != null)
                {
                    // The table is appended as the last child of the document's first node.
                    xml.FirstChild.AppendChild(node);
                }
            }
        }

        private XmlNode CreateTableNode(XmlDocument xml, IBinFileWrap binfile)
        {
            var patch = new TonePatchTable();

            var values1 = new List<List<Option<PercentageType>>>();

            // ヘッダー生成
            foreach (DP p in _icOption.TonePatchTable)
            {
                // Only non-null value lists become columns, but a header is added for every listed
                // item.
                var values = ExtractValues(binfile, p);

                if (values != null)
                {
                    values1.Add(values);
                }

                patch.ColumnHeader.Add(p.GetDescription());
            }

            if (values1.Count == 0)
            {
                // Tonepatchがない場合は表示させない
                return null;
            }

            // データ行生成

            var maxrow = values1[0].Count;

            // The row count comes from the first value list, so longer later lists are cut off and
            // shorter ones leave blank cells. For example, lists of 8 and 6 values give 8 rows,
            // where rows 7 and 8 have an empty second cell; lists of 6 and 8 give only 6 rows.
            for (var row = 0; row < maxrow; row++)
            {
                var rowdata = CreateRow(values1, row);
                patch.Rows.Add(rowdata);
            }

            // XML化
            return patch.GetElement(xml);
        }

        private TonePatchRow CreateRow(List<List<Option<PercentageType>>> patchs, int idx)
        {

            var rowdata = new TonePatchRow();
            // Row headers are 1-based, so index 0 is shown as "1".
            rowdata.Header = string.Format("{0}", idx + 1);

            foreach (var col in patchs)
            {
                var columdata = new TonePatchRowColumn();

                // When a column's list is shorter than the row index, the cell's text is left
                // unset.
                if (idx < col.Count)
                {
                    // Tone Patch は TH = 1 | SC = 0 表記のためそのまま出力
                    // see.
                    // -rev.65322
                    columdata.Text = col[idx].Text;
                }

                // A cell is added even when empty, so each row keeps one cell per value list in
                // the same order.
                rowdata.Columns.Add(columdata);
            }

            return rowdata;
        }

        private List<Option<PercentageType>> ExtractValues(IBinFileWrap binfile, DP dp)
        {
            OptionItem it;

            // 2018/12/01 項目省略対応
            if (dp == DP.TPT_Tone1Patch)
            {
                it = OptionItem.TPT_Tone1Patch;
            }
            else if (dp == DP.TPT_Tone2Patch)
            {
                it = OptionItem.TPT_Tone2Patch;
            }
            else
            {
                // Any other item gives no value list, so it adds no column of data.
                return null;
            }

            // The as-cast yields null when the option is not a list of percentage options, and
            // this method then returns null.
            var opt = binfile.GetOption(it) as ITypeResult<List<Option<PercentageType>>>;

            if (opt == null)
            {
                return null;
            }

            return opt.Value;
        }
    }
}
