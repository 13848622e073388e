/*
 * Renders exactly 16 IR protocol tables from the bin file's key-table extended option. Each table
 * is named by its index through a fixed switch. Each has a two-row custom code table (Floating and
 * GND, 13 codes each) and an 11 by 11 key data code grid. Its rows are T1 to T10 plus GND, and its
 * columns run T10 down to T0. The grid unpacks a triangular byte list, and the modified-index maps
 * mark changed cells.
 */
using System.Collections.Generic;
using System.Xml;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields;
using Quaneno.Bin.Html.Util;
using Quaneno.Bin.Html.XmlLoader;
using Quaneno.Bin.Html.Xmls;

namespace Quaneno.Bin.Html.OptionReader.Nyasm
{
    internal class NY9US01A_IR_Protocol_Reader : IXmlModifier
    {
        public void ModifyXml(XmlDocument xml, IBinFileWrap binfile)
        {
            ITypeResult<List<NY9US_IrProtocolWrap>> irProtocolExInfo = binfile.GetExtOption(ExtOptionItem.NY9US01_KeyTable) as ITypeResult<List<NY9US_IrProtocolWrap>>;
            // A missing option, or one of another type, makes the "as" cast give null, and then
            // nothing is added.
            if (irProtocolExInfo == null)
                return;

            List<NY9US_IrProtocolWrap> protocolList = irProtocolExInfo.Value;
            // The count is fixed at 16, so protocolList must hold at least 16 entries. Entries
            // after index 15 are not drawn.
            for (int i = 0; i < 16; i++)
            {
                var irProtocolTable = new NY9US01A_IR_Protocol_Table(i, GetProtocolName(i), protocolList[i]);
                xml.FirstChild.AppendChild(irProtocolTable.GetXmlNode(xml));
            }
        }

        /// <summary>
        /// Maps the protocol index to its title; an index outside 0 to 15 gives an empty title.
        /// </summary>
        private string GetProtocolName(int idx)
        {
            switch (idx)
            {
                case 0: { return "**NEC6122_0 (a)"; }
                case 1: { return "**NEC6122_1 (b)"; }
                case 2: { return "**NEC6122_2 (c)"; }
                case 3: { return "**NEC6122_3 (d)"; }
                case 4: { return "**NEC6122_4 (e)"; }
                case 5: { return "**NEC6122_5 (f)"; }
                case 6: { return "**NEC6122_6 (g)"; }
                case 7: { return "**NEC6122_7 (h)"; }
                case 8: { return "**NEC6122_8 (i)"; }
                case 9: { return "**NEC6122_9 (j)"; }
                case 10: { return "**LX0773 (k)"; }
                case 11: { return "**LC7461 (l)"; }
                case 12: { return "**TC9028 (m)"; }
                case 13: { return "**M50560P (n)"; }
                case 14: { return "**SAA3010 (o)"; }
                case 15: { return "**SAA8521 (p)"; }
                default: { return ""; }
            }

        }
    }

    internal class NY9US01A_IR_Protocol_Table
    {
        private readonly string _name;
        private readonly NY9US_IrProtocolWrap _detail;
        private readonly int _index;

        public NY9US01A_IR_Protocol_Table(int index, string name, NY9US_IrProtocolWrap detail)
        {
            _name = name;
            _detail = detail;
            _index = index;
        }

        public XmlElement GetXmlNode(XmlDocument root)
        {
            IoScanTable myTable = new IoScanTable("ny9us-code-table" + _index, _name);
            myTable.CustomCodeTable.Name = string.Format("Custom Code");
            AddTestDataToCustomTable(myTable.CustomCodeTable);

            myTable.CodeTable.Name = string.Format("Key Data Code");
            // Sets a CSS class on the key grid only. The custom code table keeps its default.
            myTable.CodeTable.Class = "up-transform-15";
            AddColumnHeader(myTable.CodeTable);
            int[,] key_data = ConvertTo2D(_detail.KeyDataCode);
            bool[,] key_modi = ConvertTo2D(_detail.ModifyKeyDataCode);
            for (int i = 0; i < 10; i++)
            {
                AddRowToTable(key_data, key_modi, myTable.CodeTable, string.Format("T{0}", i + 1), i);
            }

            AddRowToTable(key_data, key_modi, myTable.CodeTable, "GND", 10);

            return myTable.GetElement(root);
        }

        private void AddTestDataToCustomTable(XmlTable t)
        {
            IIoScanTableRow row;

            // The header row has 14 cells: a blank corner, Floating, VDD and T0 to T10. That
            // matches the 14 cells of each data row, a label plus 13 codes.
            row = t.AddRow();
            row.AddColumn("", "col-header");
            row.AddColumn("Floating", "col-header");
            row.AddColumn("VDD", "col-header");
            for (int i = 0; i <= 10; i++)
            {
                row.AddColumn(string.Format("T{0}", i), "col-header");
            }

            row = t.AddRow();
            row.AddColumn("Floating", "row-header");
            // The Floating row shows codes 0 to 12.
            for (int j = 0; j < 13; j++)
            {
                // The same index is checked in the modified map, so a changed code gets the
                // "modified" style.
                if (_detail.ModifyCustomCode.ContainsKey((byte)j))
                {
                    row.AddColumn(string.Format("{0:X04}", this._detail.CustomCode[j]), "modified");
                }
                else
                {
                    row.AddColumn(string.Format("{0:X04}", this._detail.CustomCode[j]));
                }
            }

            row = t.AddRow();
            row.AddColumn("GND", "row-header");
            // The GND row shows codes 13 to 25, so CustomCode needs at least 26 entries.
            for (int k = 13; k < 26; k++)
            {
                if (_detail.ModifyCustomCode.ContainsKey((byte)k))
                {
                    row.AddColumn(string.Format("{0:X04}", this._detail.CustomCode[k]), "modified");
                }
                else
                {
                    row.AddColumn(string.Format("{0:X04}", this._detail.CustomCode[k]));
                }
            }
        }

        private void AddColumnHeader(XmlTable t)
        {
            IIoScanTableRow row = t.AddRow();
            row.AddColumn("", "col-header");
            // Columns run from T10 down to T0, so grid column i belongs to pin T(10 - i).
            for (int i = 0; i < 11; i++)
                row.AddColumn(string.Format("T{0}", 10 - i), "col-header");
        }

        private void AddRowToTable(int[,] key_table, bool[,] key_modified, XmlTable t, string name, int row_idx)
        {
            IIoScanTableRow row = t.AddRow();
            // Unlike the NY9UP02A layout, the row name comes first here, under the blank corner
            // header.
            row.AddColumn(name, "row-header");
            for (int i = 0; i < 11; i++)
            {
                string valueStr = "";
                string styleStr = "";
                int value = key_table[row_idx, i];
                // -1 shows as an empty cell. Other values show as two hex digits, so 171 shows as
                // "AB".
                if (value >= 0) valueStr = $"{value:X2}";
                if (key_modified[row_idx, i]) styleStr = "modified";
                row.AddColumn(valueStr, styleStr);
            }

        }

        /// <summary>
        /// Unpacks 66 bytes (1 + 2 + ... + 11) into a lower-right triangle, filling each row from
        /// column 10 leftward and leaving -1 elsewhere. Row 0 (T1) gets one value under T0. Row 9
        /// (T10) fills T0 to T9. Row 10 (GND) fills all 11 columns.
        /// </summary>
        private int[,] ConvertTo2D(byte[] key_data_code)
        {
            int[,] key_table = new int[11, 11];

            //先全部塞np的值
            for (int i = 0; i < 11; i++)
            {
                for (int j = 0; j < 11; j++)
                {
                    key_table[i, j] = -1;
                }
            }

            int key_data_index = 0;
            for (int i1 = 0; i1 < 11; i1++)
            {
                for (int j1 = 0; j1 <= i1; j1++)
                {
                    key_table[i1, 10 - j1] = key_data_code[key_data_index++];
                }
            }

            return key_table;
        }

        /// <summary>
        /// Walks the cells in the same order as the byte version, so byte n and its modified flag
        /// land in the same cell.
        /// </summary>
        private bool[,] ConvertTo2D<T>(Dictionary<byte, T> modified_map)
        {
            bool[,] key_table = new bool[11, 11];
            int key_data_index = 0;
            for (int i = 0; i < 11; i++)
            {
                for (int j = 0; j <= i; j++)
                {
                    key_table[i, 10 - j] = modified_map.ContainsKey((byte)(key_data_index++));
                }
            }

            return key_table;
        }
    }
}
