/*
 * Writes one option entry as an item element with name, id, text and raw attributes, plus style
 * markers taken from the Style flags.
 */
#region

using System.Xml;

#endregion

namespace Quaneno.Bin.Html.Xmls
{
    internal class OptionTableItem : IGetElementable
    {
        public string Name;
        public string Id;
        public string Text;
        public string RawValue;
        public TextStyle Style;
        public OptionTableItem(string name, string id, string text, string rawValue)
        {
            Name = name;
            Id = id;
            Text = text;
            RawValue = rawValue;
            // Style starts as None, so no marker attributes appear unless a caller sets Style
            // after construction.
            Style = TextStyle.None;
        }

        /// <summary>
        /// Explicit implementation, so OptionTable calls it through its IGetElementable list.
        /// </summary>
        XmlElement IGetElementable.GetElement(XmlDocument doc)
        {
            var xele = doc.CreateElement("item");
            var atrName = doc.CreateAttribute("name");
            var atrId = doc.CreateAttribute("id");
            var atrText = doc.CreateAttribute("text");
            var atrRaw = doc.CreateAttribute("raw");

            atrName.Value = Name;
            atrId.Value = Id;
            atrText.Value = Text;
            atrRaw.Value = RawValue;

            xele.Attributes.Append(atrName);
            xele.Attributes.Append(atrId);
            xele.Attributes.Append(atrText);
            xele.Attributes.Append(atrRaw);

            // Each set flag adds an attribute with no value, which serializes as an empty string,
            // for example bold="". Flags combine: Bold | Underline yields both attributes, in the
            // order checked here.
            if (Style.HasFlag(TextStyle.Bold))
            {
                xele.Attributes.Append(doc.CreateAttribute("bold"));
            }
            if (Style.HasFlag(TextStyle.Underline))
            {
                xele.Attributes.Append(doc.CreateAttribute("underline"));
            }
            if (Style.HasFlag(TextStyle.ColSpan2))
            {
                xele.Attributes.Append(doc.CreateAttribute("colspan2"));
            }
            if (Style.HasFlag(TextStyle.VerticalAlgn_Bottom))
            {
                xele.Attributes.Append(doc.CreateAttribute("vertical-align-bottom"));
            }

            return xele;
        }
    }
}
