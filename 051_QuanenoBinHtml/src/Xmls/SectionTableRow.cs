/*
 * Builds a row element from its columns: one item child per column, plus a raw attribute that
 * joins every column's text,raw string.
 */
#region

using System.Collections.Generic;
using System.Text;
using System.Xml;

#endregion

namespace Quaneno.Bin.Html.Xmls
{
    internal class SectionTableRow : IGetElementable
    {
        XmlElement IGetElementable.GetElement(XmlDocument doc)
        {
            var elem = doc.CreateElement("row");

            var sbRaw = new StringBuilder();
            var isFirst = true;
            foreach (var col in _columnList)
            {
                elem.AppendChild(((IGetElementable)col).GetElement(doc));
                // The separator goes before every column but the first, so no trailing '||'
                // appears. Columns 'Off,0' and 'On,1' give 'Off,0||On,1', and an empty row gives
                // an empty raw.
                if (!isFirst)
                {
                    sbRaw.Append("||");
                }
                isFirst = false;
                sbRaw.Append(col.Raw);
            }

            var attrRaw = doc.CreateAttribute("raw");
            attrRaw.Value = sbRaw.ToString();
            elem.Attributes.Append(attrRaw);

            return elem;
        }

        public void AddColumn(SectionTableColumn column)
        {
            _columnList.Add(column);
        }

        readonly List<SectionTableColumn> _columnList = new();
    }
}
