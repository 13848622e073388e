/*
 * Collects the cells of one IO matrix row, each with display text and a raw value, and writes them
 * as a row element. Each cell becomes an item child that carries only the text. A single raw
 * attribute on the row packs every cell as a text,raw pair, with pairs joined by double bars.
 */
#region

using System.Collections.Generic;
using System.Text;
using System.Xml;

#endregion

namespace Quaneno.Bin.Html.Xmls
{
    internal class IoMatrixRow : IGetElementable
    {
        private struct Item
        {
            public string Text;
            public string Raw;
        };

        private readonly string _header;

        private readonly List<Item> _items = new();

        public IoMatrixRow(string header)
        {
            _header = header;
        }


        public void AddItem(string text, string raw)
        {
            _items.Add(new Item { Text = text, Raw = raw });
        }

        /// <summary>
        /// Explicit interface implementation, so it is reachable only through IGetElementable,
        /// which is how IoMatrixTable stores its rows.
        /// </summary>
        XmlElement IGetElementable.GetElement(XmlDocument doc)
        {
            var elem = doc.CreateElement("row");

            var attr = doc.CreateAttribute("header");
            attr.Value = _header;
            elem.Attributes.Append(attr);

            var rawValues = new StringBuilder();

            foreach (var item in _items)
            {
                var elem2 = doc.CreateElement("item");
                var attr2 = doc.CreateAttribute("text");
                attr2.Value = item.Text;
                elem2.Attributes.Append(attr2);
                rawValues.Append(item.Text);
                rawValues.Append(",");
                rawValues.Append(item.Raw);
                rawValues.Append("||");
                elem.AppendChild(elem2);
            }

            // Each cell appends at least ',' and '||', so any non-empty row exceeds two characters
            // and only the trailing '||' is cut. For example, cells (On,1) and (Off,0) give
            // 'On,1||Off,0'. With no cells the raw attribute is empty.
            if (rawValues.Length > 2)
            {
                rawValues.Remove(rawValues.Length - 2, 2);
            }
            
            attr = doc.CreateAttribute("raw");
            attr.Value = rawValues.ToString();
            elem.Attributes.Append(attr);

            return elem;
        }
    }
}
