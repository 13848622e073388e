/*
 * Collects option items into one element whose tag is chosen at construction, 'table' by default.
 * The element carries name and raw_name attributes and one item child per entry, in the order
 * added.
 */
#region

using System.Collections.Generic;
using System.Xml;

#endregion

namespace Quaneno.Bin.Html.Xmls
{
    internal class OptionTable : IGetElementable
    {
        private readonly string _name;

        private readonly string _nodeName;

        private readonly string _rawName;

        private readonly List<IGetElementable> _items = new();

        public OptionTable(string name, string nodeName, string rawName)
        {
            _name = name;
            _nodeName = nodeName;
            _rawName = rawName;
        }

        /// <summary>
        /// Shorthand for the 'table' tag.
        /// </summary>
        public OptionTable(string name, string rawName) : this(name, "table", rawName)
        {
        }

        public XmlElement GetElement(XmlDocument doc)
        {
            var xele = doc.CreateElement(_nodeName);
            var atr = doc.CreateAttribute("name");
            atr.Value = _name;
            xele.Attributes.Append(atr);

            var atr2 = doc.CreateAttribute("raw_name");
            atr2.Value = _rawName;
            xele.Attributes.Append(atr2);

            foreach (var item in _items)
            {
                xele.AppendChild(item.GetElement(doc));
            }

            return xele;
        }

        public void AddOption(OptionTableItem optionTableItem)
        {
            _items.Add(optionTableItem);
        }

        /// <summary>
        /// Adds an item whose name, id, text and raw are all empty; it is emitted like any other
        /// item.
        /// </summary>
        public void AddSpace()
        {
            _items.Add(new OptionTableItem(string.Empty, string.Empty, string.Empty, ""));
        }

        /// <summary>
        /// Counts every item, including those added through AddSpace.
        /// </summary>
        public int Count()
        {
            return _items.Count;
        }
    }
}
