/*
 * Describes one protocol table as an ir-protocol-table element with id and name attributes. Its
 * children are its key/value option elements, then the custom_code table, then the code table.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Quaneno.Bin.Html.Xmls
{
    internal class IoScanTable : IGetElementable
    {
        public XmlTable CodeTable;
        public XmlTable CustomCodeTable;
        public string Name;
        public string Id;
        /// <summary>
        /// Options are read only when GetElement runs, so entries added after construction but
        /// before serialization are included, in list order.
        /// </summary>
        public readonly List<IrProtocalOption> Options = new();
        public IoScanTable(string id, string name)
        {
            CodeTable = new XmlTable("code");
            CustomCodeTable = new XmlTable("custom_code");
            Id = id;
            Name = name;
        }

        public XmlElement GetElement(XmlDocument doc)
        {
            var xOpts = from x in Options
                select x.GetElement(doc);
            var xOut = doc.CreateElement("ir-protocol-table");
            foreach (var xElemInt in xOpts)
            {
                xOut.AppendChild(xElemInt);
            }

            xOut.AppendChild(CustomCodeTable.GetElement(doc));
            xOut.AppendChild(CodeTable.GetElement(doc));
            xOut.SetAttribute("id", Id);
            xOut.SetAttribute("name", Name);

            return xOut;
        }
    }

    /// <summary>
    /// One key/value pair, written as an option element with key and val attributes.
    /// </summary>
    internal class IrProtocalOption : IGetElementable
    {
        public string Key;
        public string Val;

        public XmlElement GetElement(XmlDocument doc)
        {
            var xOut = doc.CreateElement("option");
            xOut.SetAttribute("key", Key);
            xOut.SetAttribute("val", Val);
            return xOut;
        }
    }
}
