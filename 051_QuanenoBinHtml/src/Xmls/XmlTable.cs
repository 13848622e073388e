/*
 * Builds a generic table element whose tag is set at construction, with a name attribute, one row
 * per AddRow call and an optional class attribute. Rows and columns are private types, reached
 * only through the IIoScanTableRow that AddRow returns. Callers add cells to that handle, and the
 * table emits them in order when GetElement runs.
 */
#region

using System.Collections.Generic;
using System.Linq;
using System.Xml;

#endregion

namespace Quaneno.Bin.Html.Xmls
{
    internal class XmlTable : IGetElementable
    {
        public string Name;
        private readonly string _element_type;
        public string Class;

        public XmlTable(string element_type)
        {
            _element_type = element_type;
        }

        private readonly List<IoScanRow> rows = new();

        /// <summary>
        /// Returns the stored row itself, so columns added later through the handle still appear in
        /// the output.
        /// </summary>
        public IIoScanTableRow AddRow()
        {
            var r = new IoScanRow();
            rows.Add(r);
            return r;
        }

        public XmlElement GetElement(XmlDocument doc)
        {
            var cells = from x in rows
                select x.GetElement(doc);
            var xOut = doc.CreateElement(_element_type);
            xOut.SetAttribute("name", Name);
            foreach (var xElemCell in cells)
            {
                xOut.AppendChild(xElemCell);
            }

            // The class attribute is written only when Class is non-null, while the name attribute
            // is always set.
            if (Class != null)
            {
                xOut.SetAttribute("class", Class);
            }
            return xOut;
        }

        private class IoScanColumn
        {
            public string Class;
            public string Text;

            public XmlElement GetElement(XmlDocument doc)
            {
                var xOut = doc.CreateElement("col");
                if (Class != null)
                {
                    xOut.SetAttribute("class", Class);
                }
                xOut.SetAttribute("text", Text);
                return xOut;
            }
        }

        private class IoScanRow : IIoScanTableRow
        {
            private readonly List<IoScanColumn> Columns = new();

            public void AddColumn(string text, string class_name = null)
            {
                var c = new IoScanColumn();
                // An empty string becomes a single space, so such a cell never has an empty text
                // attribute; null is left unchanged.
                if (text == "")
                {
                    text = " ";
                }
                c.Text = text;
                c.Class = class_name;
                Columns.Add(c);
            }

            public XmlElement GetElement(XmlDocument doc)
            {
                var cols = from x in Columns
                    select x.GetElement(doc);
                var xOut = doc.CreateElement("row");
                foreach (var xElemCol in cols)
                {
                    xOut.AppendChild(xElemCol);
                }
                return xOut;
            }
        }
    }
}
