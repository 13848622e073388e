/*
 * Holds one IO range entry (name, id, display text and raw value), fixed at construction, and
 * writes them as the four attributes of an io_range element.
 */
#region

using System.Xml;

#endregion

namespace Quaneno.Bin.Html.Xmls
{
    internal class IoTriggerRange : IGetElementable
    {
        private readonly string _name;
        private readonly string _id;
        private readonly string _text;
        private readonly string _raw;

        public IoTriggerRange(string name, string id, string text, string raw)
        {
            _name = name;
            _id = id;
            _text = text;
            _raw = raw;
        }

        /// <summary>
        /// Implemented explicitly, so IoTriggerTable reaches it through its IGetElementable list.
        /// Each call creates a fresh element in the given document.
        /// </summary>
        XmlElement IGetElementable.GetElement(XmlDocument doc)
        {
            var elem = doc.CreateElement("io_range");

            var attr = doc.CreateAttribute("name");
            attr.Value = _name;
            elem.Attributes.Append(attr);

            attr = doc.CreateAttribute("id");
            attr.Value = _id;
            elem.Attributes.Append(attr);

            attr = doc.CreateAttribute("text");
            attr.Value = _text;
            elem.Attributes.Append(attr);

            attr = doc.CreateAttribute("raw");
            attr.Value = _raw;
            elem.Attributes.Append(attr);

            return elem;
        }
    }
}
