/*
 * Renders each IR protocol from the bin file's key-table extended option as an IoScanTable. The
 * table holds a custom code table, a frequency shown in its title, and an 11 by 11 key data code
 * grid. The grid unpacks a triangular byte list, and a matching pass over the modified-index maps
 * marks changed cells. Rows and columns are labelled with the chip's pins, with NC and NOTBOND
 * pins removed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields;
using Quaneno.Bin.Html.XmlLoader;
using Quaneno.Bin.Html.Xmls;

namespace Quaneno.Bin.Html.OptionReader.Nyasm
{
    internal class NY9UP02A_IR_Protocol_Reader : IXmlModifier
    {
        public void ModifyXml(XmlDocument xml, IBinFileWrap binfile)
        {
            ITypeResult<List<NY9US_IrProtocolWrap>> irProtocolExInfo = binfile.GetExtOption(ExtOptionItem.NY9US01_KeyTable) as ITypeResult<List<NY9US_IrProtocolWrap>>;
            // The "as" cast gives null when the option is missing or of another type, and then
            // nothing is added.
            if (irProtocolExInfo == null)
                return;

            List<NY9US_IrProtocolWrap> protocolList = irProtocolExInfo.Value;
            // One table is made per protocol, in list order. The index keeps the ids apart.
            for (int i = 0; i < protocolList.Count; i++)
            {
                var irProtocolTable = new NY9UP02A_IR_Protocol_Table(i, protocolList[i], binfile);
                xml.FirstChild.AppendChild(irProtocolTable.GetXmlNode(xml));
            }
        }
    }

    internal class NY9UP02A_IR_Protocol_Table
    {
        private readonly NY9US_IrProtocolWrap _detail;
        private readonly int _index;
        private List<PinType> pinList;

        public NY9UP02A_IR_Protocol_Table(int index, NY9US_IrProtocolWrap detail, IBinFileWrap binfile)
        {
            _detail = detail;
            _index = index;
            // Keeps the pin types in the order the bin file gives them.
            pinList = binfile.GetPins().Select(x => x.GetPinType()).ToList();
            foreach (var pin in new [] { PinType.NC, PinType.NOTBOND})
                if (pinList.Contains(pin)) 
                    pinList.Remove(pin);
        }

        public XmlElement GetXmlNode(XmlDocument root)
        {
            // For index 2 the id is "ny9us-code-table2". The title is the protocol name.
            IoScanTable myTable = new IoScanTable("ny9us-code-table" + _index, _detail.Name);
            myTable.CustomCodeTable.Name = string.Format("Custom Code");
            AddCustomCodeTable(myTable.CustomCodeTable);
            AddIrFrequencyOption(myTable);

            myTable.CodeTable.Name = string.Format("Key Data Code");
            AddColumnHeader(myTable.CodeTable);
            int[,] key_data = ConvertTo2D(_detail.KeyDataCode);
            bool[,] key_modi = ConvertTo2D(_detail.ModifyKeyDataCode);
            // Pin 0 labels no grid row. Row i is labelled pinList[i + 1], so 5 pins give rows 0 to
            // 3, then the GND row; rows 4 to 9 are not drawn.
            for(int i = 0; i < pinList.Count - 1; i++)
            {
                AddRowToTable(key_data, key_modi, myTable.CodeTable, pinList[i + 1].ToString(), i);
            }

            // The GND row always reads grid row 10, the only row that is filled across all 11
            // columns.
            AddRowToTable(key_data, key_modi, myTable.CodeTable, "GND", 10);

            return myTable.GetElement(root);
        }

        private void AddIrFrequencyOption(IoScanTable t)
        {
            // Adds the frequency text in parentheses to the table title.
            t.Name = string.Format("{0} ({1})", t.Name, _detail.IrFrequency.GetText());
        }

        private void AddCustomCodeOption(IoScanTable t)
        {
            var newOption = new IrProtocalOption();
            newOption.Key = "Custom Code:";
            newOption.Val = string.Format("0x{0:X4}", this._detail.CustomCode[0]);
            t.Options.Add(newOption);
        }

        private void AddCustomCodeTable(XmlTable t)
        {
            IIoScanTableRow row;

            // With more than one custom code a full header row is drawn: CCS, GND, Floating, then
            // one header per pin. Otherwise a blank header with a spacer cell is drawn.
            bool myTestFlag = _detail.CustomCode.Length > 1 ? true : false;

            if (myTestFlag)
            {
                row = t.AddRow();
                row.AddColumn("CCS", "col-header");
                row.AddColumn("GND", "col-header");
                row.AddColumn("Floating", "col-header");
                foreach (PinType pin in pinList)
                    row.AddColumn(pin.ToString(), "col-header");
            }
            else
            {
                row = t.AddRow();
                row.AddColumn("", "col-header");
                row.AddColumn("&nbsp;&nbsp;&nbsp;", "col-header");
            }
            row = t.AddRow();
            // The data row is labelled PD0 only in the multi-code layout.
            if (myTestFlag)
            {
                row.AddColumn("PD0", "row-header");
            }
            else
            {
                row.AddColumn("&nbsp;&nbsp;&nbsp;", "row-header");
            }
            
            for (int j = 0; j < _detail.CustomCode.Length; j++)
            {
                // Indexes in the modified map get the "modified" style.
                if (_detail.ModifyCustomCode.ContainsKey((byte)j))
                {
                    // Each code is shown as four hex digits, so 0x1A shows as "001A".
                    row.AddColumn($"{_detail.CustomCode[j]:X04}", "modified");
                }
                else
                {
                    row.AddColumn($"{_detail.CustomCode[j]:X04}");
                }
            }
        }

        private void AddColumnHeader(XmlTable t)
        {
            // Pin headers run in reverse pin order, and the empty header at the end sits above the
            // row-name cells that AddRowToTable puts last.
            IIoScanTableRow row = t.AddRow();
            List<PinType> list = new List<PinType>(pinList);
            list.Reverse();
            foreach (PinType pin in list)
                row.AddColumn(pin.ToString(), "col-header");
            row.AddColumn("", "col-header");
        }

        private void AddRowToTable(int[,] key_table, bool[,] key_modified, XmlTable t, string name, int row_idx)
        {
            IIoScanTableRow row = t.AddRow();
            // Every row has 11 value cells, then its name.
            for (int i = 0; i < 11; i++)
            {
                string valueStr = "";
                string styleStr = "";
                int value = key_table[row_idx, i];
                // -1 marks a cell with no data and shows as empty. The value 10 shows as "0A".
                if (value >= 0) valueStr = $"{value:X2}";
                if (key_modified[row_idx, i]) styleStr = "modified";
                row.AddColumn(valueStr, styleStr);
            }

            row.AddColumn(name, "row-header");
        }

        /// <summary>
        /// Unpacks 66 bytes (1 + 2 + ... + 11) into a lower-right triangle. Row r takes r + 1
        /// bytes, placed from column 10 leftward, and all other cells stay -1.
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
                    // Row 0 puts byte 0 at column 10. Row 1 puts byte 1 at column 10 and byte 2 at
                    // column 9.
                    key_table[i1, 10 - j1] = key_data_code[key_data_index++];
                }
            }

            return key_table;
        }

        /// <summary>
        /// Walks the triangle in the same order as the byte version, so the flag for byte n lands
        /// in the same cell as byte n.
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
