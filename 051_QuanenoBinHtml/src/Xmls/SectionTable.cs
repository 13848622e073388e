/*
 * Assembles one section as a table element. It writes title, title2, raw and raw_name text
 * children, then a header child listing column captions, then one row child per added row. The IO
 * trigger table comes last when one is attached. Callers may use AddHeader, AddRow, SetSubTitle
 * and SetRaw in any order, since nothing is written until GetElement runs.
 */
#region

using System.Collections.Generic;
using System.Xml;

#endregion

namespace Quaneno.Bin.Html.Xmls
{
    internal class SectionTable : IGetElementable
    {
        /// <summary>
        /// Optional; when null, the table element has no io_trigger child.
        /// </summary>
        public IoTriggerTable IoTriggerTable { get; set; }
        private string _rawName;

        public SectionTable(string name, string rawName)
        {
            Name = name;
            _rawName = rawName;
        }

        public string Name { get; private set; }

        private readonly List<string> _header = new();
        private readonly List<IGetElementable> _rows = new();
        /// <summary>
        /// Sub-title and raw text default to empty, so title2 and raw elements are always present,
        /// just empty when never set.
        /// </summary>
        private string _subTitle = string.Empty;
        private string _rawText = string.Empty;

        /// <summary>
        /// Incremented only by AddRow, so it always equals the number of stored rows.
        /// </summary>
        public int RowCount { get; private set; }

        public XmlElement GetElement(XmlDocument doc)
        {
            var elem = doc.CreateElement("table");

            var xele = doc.CreateElement("title");
            xele.InnerText = Name;
            elem.AppendChild(xele);

            xele = doc.CreateElement("title2");
            xele.InnerText = _subTitle;
            elem.AppendChild(xele);

            var cell = doc.CreateElement("raw");
            cell.InnerText = _rawText;
            elem.AppendChild(cell);

            var celName = doc.CreateElement("raw_name");
            celName.InnerText = _rawName;
            elem.AppendChild(celName);

            var headers = doc.CreateElement("header");
            foreach (var text in _header)
            {
                var cel = doc.CreateElement("item");
                cel.InnerText = text;
                headers.AppendChild(cel);
            }
            elem.AppendChild(headers);

            foreach (var row in _rows)
            {
                var xrow = row.GetElement(doc);
                elem.AppendChild(xrow);
            }

            if (IoTriggerTable != null)
            {
                elem.AppendChild(IoTriggerTable.GetElement(doc));
            }

            return elem;
        }

        public void SetSubTitle(string text)
        {
            _subTitle = text;
        }

        public void AddHeader(string text)
        {
            _header.Add(text);
        }

        public void AddRow(SectionTableRow row)
        {
            _rows.Add(row);
            RowCount++;
        }

        public void SetRaw(string rawText)
        {
            _rawText = rawText;
        }
    }
}
