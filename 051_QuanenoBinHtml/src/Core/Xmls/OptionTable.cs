/*
 * Models an option table as XML. OptionTable keeps an ordered list of OptionTableItem entries and
 * renders them under an element whose name defaults to table, with name and raw_name attributes.
 * Each item renders as an item element carrying name, id, text and raw attributes, plus valueless
 * bold or underline attributes taken from its style flags.
 */
using System.Collections.Generic;
using System.Xml;
using Quaneno.Bin.Html.Core.Util;

namespace Quaneno.Bin.Html.Core.Xmls
{
    class OptionTable : IGetElementable
    {
        #region Constructor and fields

        public OptionTable(string name, string nodeName, string rawName)
        {
            _name = name;
            _nodeName = nodeName;
            _rawName = rawName;
        }

        /// <summary>
        /// The two-argument form fixes the element name to "table".
        /// </summary>
        public OptionTable(string name, string rawName) : this(name, "table", rawName)
        {

        }

        private readonly string _name;
        private readonly string _nodeName;
        private readonly string _rawName;
        /// <summary>
        /// Options and spacers share this list and render in the order they were added.
        /// </summary>
        private readonly List<IGetElementable> _items = new List<IGetElementable>();
        #endregion

        #region IGetElementable implement

        public XmlElement GetElement(XmlDocument doc)
        {
                // MINTEST-201
            var tableElement = doc.CreateElement(_nodeName);
            var attribute = doc.CreateAttribute("name");
            attribute.Value = _name;
            tableElement.Attributes.Append(attribute);

            var attr = doc.CreateAttribute("raw_name");
            attr.Value = _rawName;
            tableElement.Attributes.Append(attr);

            foreach (var item in _items)
            {
                tableElement.AppendChild(item.GetElement(doc));
            }

            return tableElement;
        }
        #endregion

        public void AddOption(OptionTableItem optionTableItem)
        {
            _items.Add(optionTableItem);
        }

        /// <summary>
        /// Appends an item whose four attributes are all empty, giving a blank row between options.
        /// </summary>
        public void AddSpace()
        {
            _items.Add(new OptionTableItem(string.Empty, string.Empty, string.Empty, "")); //RAWVALUE
        }
    }

    class OptionTableItem : IGetElementable
    {
        public OptionTableItem(string name, string id, string text, string rawValue)
        {
            Name = name;
            Id = id;
            Text = text;
            RawValue = rawValue;
            // Style starts as None, so no flag attributes are emitted unless a caller sets it
            // after construction, as OptionTableUtil.Fill does.
            Style = TextStyle.None;
        }

        public string Name { get; private set; }
        public string Id { get; private set; }
        public string Text { get; private set; }
        public string RawValue { get; private set; }                   // RawValue
        public TextStyle Style { get; set; }

        XmlElement IGetElementable.GetElement(XmlDocument doc)
        {
            var item = doc.CreateElement("item");
            var attrName = doc.CreateAttribute("name");
            var attrId = doc.CreateAttribute("id");
            var attrText = doc.CreateAttribute("text");
            var attrRawVal = doc.CreateAttribute("raw");

            attrName.Value = Name;
            attrId.Value = Id;
            attrText.Value = Text;
            attrRawVal.Value = RawValue;

            item.Attributes.Append(attrName);
            item.Attributes.Append(attrId);
            item.Attributes.Append(attrText);
            item.Attributes.Append(attrRawVal);

            // Both flags can be set at once; each adds an attribute with an empty value (bold=""),
            // so only the attribute's presence carries the flag.
            if (Style.HasFlag(TextStyle.Bold))
            {
                item.Attributes.Append(doc.CreateAttribute("bold"));
            }
            if (Style.HasFlag(TextStyle.Underline))
            {
                item.Attributes.Append(doc.CreateAttribute("underline"));
            }

            return item;
        }
    }
}
