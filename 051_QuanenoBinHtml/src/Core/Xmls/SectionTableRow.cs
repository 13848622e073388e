/*
 * A section table row that renders each column's item element and gathers the columns' Raw strings
 * into one raw attribute.
 */
using System.Collections.Generic;
using System.Xml;

namespace Quaneno.Bin.Html.Core.Xmls
{
    class SectionTableRow : IGetElementable
    {
        #region Fields and methods
        private readonly List<SectionTableColumn> _columnList = new List<SectionTableColumn>();

        XmlElement IGetElementable.GetElement(XmlDocument doc)
        {
            var ele = doc.CreateElement("row");

            var rawString = new System.Text.StringBuilder();
            // The flag puts "||" only between columns, so two columns with Raw "A,1" and "B,2"
            // give "A,1||B,2", and a row with no columns gets raw="".
            bool isFirst = true;
            foreach (var column in _columnList)
            {
                ele.AppendChild(((IGetElementable)column).GetElement(doc));
                if (!isFirst)
                {
                    rawString.Append("||");
                }
                isFirst = false;
                rawString.Append(column.Raw);
            }

            var raw = doc.CreateAttribute("raw");
            raw.Value = rawString.ToString();
            ele.Attributes.Append(raw);

            return ele;
        }

        public void AddColumn(SectionTableColumn column)
        {
            _columnList.Add(column);
        }
        #endregion
    }
}
