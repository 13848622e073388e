/*
 * Builds a matrix element from column header texts and IoMatrixRow rows. All column_header
 * children come before any row, and each group keeps insertion order.
 */
#region

using System.Collections.Generic;
using System.Xml;

#endregion

namespace Quaneno.Bin.Html.Xmls
{
    internal class IoMatrixTable : IGetElementable
    {
        private readonly List<string> _columnHeaders = new();
        private readonly List<IGetElementable> _rows = new();

        public void AddColumnHeader(string text)
        {
            _columnHeaders.Add(text);
        }

        /// <summary>
        /// Rows are kept as IGetElementable because IoMatrixRow implements GetElement explicitly.
        /// Nothing checks that a row's cell count matches the number of column headers.
        /// </summary>
        public void AddRow(IoMatrixRow row)
        {
            _rows.Add(row);
        }

        XmlElement IGetElementable.GetElement(XmlDocument doc)
        {
            var elem = doc.CreateElement("matrix");
            foreach (var text in _columnHeaders)
            {
                var xele = doc.CreateElement("column_header");
                var atr = doc.CreateAttribute("text");
                atr.Value = text;
                xele.Attributes.Append(atr);
                elem.AppendChild(xele);
            }

            foreach (var row in _rows)
            {
                elem.AppendChild(row.GetElement(doc));
            }

            return elem;
        }
    }
}
