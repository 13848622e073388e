/*
 * One cell of a section row, written as an item element with id and text attributes.
 */
#region

using System.Xml;

#endregion

namespace Quaneno.Bin.Html.Xmls
{
    internal class SectionTableColumn : IGetElementable
    {
        private readonly string _id;

        private readonly string _text;

        public SectionTableColumn(string id, string text, string raw)
        {
            _id = id;
            _text = text;
            // The raw value is combined with the text once, here. For example, text 'Off' and raw
            // '0' give 'Off,0', which SectionTableRow joins into its row's raw attribute.
            Raw = $"{text},{raw}";
        }

        public string Raw { get; private set; }

        XmlElement IGetElementable.GetElement(XmlDocument doc)
        {
            var xele = doc.CreateElement("item");

            var atr = doc.CreateAttribute("id");
            atr.Value = _id;
            xele.Attributes.Append(atr);

            atr = doc.CreateAttribute("text");
            atr.Value = _text;
            xele.Attributes.Append(atr);

            return xele;
        }
    }
}
