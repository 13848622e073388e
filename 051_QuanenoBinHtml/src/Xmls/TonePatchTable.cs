/*
 * Writes a tone patch grid as a tone_patch element. It holds one col_header per column caption,
 * followed by one row element per TonePatchRow. Each row carries its header attribute and one col
 * element per cell text. All three classes expose public mutable fields and lists, so callers fill
 * them directly before calling GetElement.
 */
#region

using System.Collections.Generic;
using System.Xml;

#endregion

namespace Quaneno.Bin.Html.Xmls
{
    internal class TonePatchTable : IGetElementable
    {
        public XmlElement GetElement(XmlDocument doc)
        {
            var xTable = doc.CreateElement("tone_patch");
            foreach (var c in ColumnHeader)
            {
                var elemnt = doc.CreateElement("col_header");
                var ary = doc.CreateAttribute("text");
                ary.Value = c;
                elemnt.Attributes.Append(ary);
                xTable.AppendChild(elemnt);
            }
            foreach (var row in Rows)
            {
                var xRow = row.GetElement(doc);
                xTable.AppendChild(xRow);
            }
            return xTable;
        }

        /// <summary>
        /// Nothing ties the number of headers to the number of cells in each row; each list is
        /// written as it is.
        /// </summary>
        public List<string> ColumnHeader = new();
        public List<TonePatchRow> Rows = new();
    }

    internal class TonePatchRow : IGetElementable
    {
        public string Header;
        public List<TonePatchRowColumn> Columns = new();
        public XmlElement GetElement(XmlDocument doc)
        {
            var elem = doc.CreateElement("row");
            foreach (var col in Columns)
            {
                var cell = col.GetElement(doc);
                elem.AppendChild(cell);
            }
            // The header attribute is set after the cells are appended, which affects only when
            // the attribute is created, not the child order.
            var attrText = doc.CreateAttribute("header");
            attrText.Value = Header;
            elem.Attributes.Append(attrText);
            return elem;
        }
    }

    internal class TonePatchRowColumn : IGetElementable
    {
        public string Text;

        public XmlElement GetElement(XmlDocument doc)
        {
            var cell = doc.CreateElement("col");
            var attrText = doc.CreateAttribute("text");
            attrText.Value = Text;
            cell.Attributes.Append(attrText);
            return cell;
        }
    }
}
