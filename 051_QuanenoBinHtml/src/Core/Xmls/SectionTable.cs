/*
 * Renders a section table as XML: a table element with title, title2, raw and raw_name text
 * children, a header element with one item per column heading, the rows in insertion order and,
 * when set, an io_trigger element. SetSubTitle, AddHeader, AddRow and SetRaw can be called in any
 * order, because nothing is rendered until GetElement.
 */
using System.Collections.Generic;
using System.Xml;

namespace Quaneno.Bin.Html.Core.Xmls
{
    class SectionTable : IGetElementable
    {
        #region Fields and Constructor
        public SectionTable(string name, string rawName)
        {
            this.Name = name;
            _rawName = rawName;
        }

        private string _rawName;
        private readonly List<string> _header = new List<string>();
        private readonly List<IGetElementable> _rows = new List<IGetElementable>();
        private string _subTitle = string.Empty;
        private string _rawText = string.Empty;

        public string Name { get; private set; }
        /// <summary>
        /// Counts AddRow calls; nothing else changes it.
        /// </summary>
        public int RowCount { get; private set; }
        #endregion

        /// <summary>
        /// The child order is fixed here: title, title2, raw, raw_name, header, the rows, then
        /// io_trigger. The subtitle and raw text render as empty elements when they were never set.
        /// </summary>
        public XmlElement GetElement(XmlDocument doc)
        {
            var table = doc.CreateElement("table");
            var elementName = doc.CreateElement("title");
            elementName.InnerText = Name;
            table.AppendChild(elementName);
            elementName = doc.CreateElement("title2");
            elementName.InnerText = _subTitle;
            table.AppendChild(elementName);
            var raw = doc.CreateElement("raw");
            raw.InnerText = _rawText;
            table.AppendChild(raw);

            var rawName = doc.CreateElement("raw_name");
            rawName.InnerText = _rawName;
            table.AppendChild(rawName);

            var header = doc.CreateElement("header");
            foreach (var col in _header)
            {
                elementName = doc.CreateElement("item");
                elementName.InnerText = col;
                header.AppendChild(elementName);
            }
            table.AppendChild(header);
            
            foreach (var e in _rows)
            {
                elementName = e.GetElement(doc);
                table.AppendChild(elementName);
            }


            // Only a table with a trigger table set gets an io_trigger child, and it always
            // follows the last row.
            if (IoTriggerTable != null)
            {
                table.AppendChild(IoTriggerTable.GetElement(doc));
            }

            return table;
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

        public IoTriggerTable IoTriggerTable { get; set; }
    }
}
