/*
 * Builds a function element holding an option table filled from a list of table creators, in list
 * order, and appends it to the document root. Each row's name is prefixed with a running number
 * across all creators, so the third row overall becomes "(3). Name".
 */
using System.Collections.Generic;
using System.Xml;
using Quaneno.Bin.Html.RuleCondition;
using Quaneno.Bin.Html.Xmls;

namespace Quaneno.Bin.Html.OptionReader
{
    internal class CustomOptionReader : IXmlModifier
    {
        /// <summary>
        /// Running row counter; GetFunctionXml resets it, but calling Fill directly continues from
        /// the previous value.
        /// </summary>
        private int option_index = 0;
        private readonly List<ICustomOptionTableCreator> tableCreators;

        public CustomOptionReader(List<ICustomOptionTableCreator> tableCreators)
        {
            this.tableCreators = tableCreators;
        }

        public void Fill(OptionTable table, IBinFileWrap binfile)
        {
            foreach (var creator in tableCreators)
            {
                foreach (var tableItem in creator.CreateTableItem(binfile))
                {
                    tableItem.Name = string.Format("({0}). {1}", option_index + 1, tableItem.Name);
                    table.AddOption(tableItem);
                    option_index++;
                }
            }
        }

        public void ModifyXml(XmlDocument xml, IBinFileWrap binfile)
        {
            XmlElement funcNode = GetFunctionXml(xml, binfile);
            // Adds a new function element directly under the root rather than reusing an existing
            // /project/function node.
            xml.FirstChild.AppendChild(funcNode);
        }

        private XmlElement GetFunctionXml(XmlDocument xml, IBinFileWrap binfile)
        {
            OptionTable table = new OptionTable("**Options:", "option");

            option_index = 0;

            Fill(table, binfile);

            XmlElement func = xml.CreateElement("function");
            XmlElement node = table.GetElement(xml);
            func.AppendChild(node);

            return func;
        }
    }
}
