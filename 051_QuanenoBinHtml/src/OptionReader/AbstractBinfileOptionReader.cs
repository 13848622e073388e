/*
 * Builds the option XML for a binary file. The constructor initializes the option and rule maps
 * with the config. GetXml then creates a document whose root is a project element and passes it to
 * each modifier the subclass returns, in list order, so later modifiers see what earlier ones
 * appended.
 */
using System.Collections.Generic;
using System.Xml;

namespace Quaneno.Bin.Html.OptionReader
{
    internal abstract class AbstractBinfileOptionReader : IBinfileOptionReader
    {
        protected abstract List<IXmlModifier> GetModifiers(IBinFileWrap binfile);

        protected AbstractBinfileOptionReader(ConfigData config, IOptionMap optionMap, IRuleMap ruleMap)
        {
            optionMap.Init(config);
            ruleMap.Init(config);
        }

        public XmlDocument GetXml(IBinFileWrap binfile)
        {
            XmlDocument xml = new XmlDocument();
            
            // Modifiers append under xml.FirstChild, so this root must be the document's first
            // child.
            xml.AppendChild(xml.CreateElement("project"));

            return ModifyXml(xml, binfile);
        }

        private XmlDocument ModifyXml(XmlDocument xml, IBinFileWrap binfile)
        {
            List<IXmlModifier> modifiers = GetModifiers(binfile);
            foreach (IXmlModifier modifier in modifiers)
            {
                modifier.ModifyXml(xml, binfile);
            }

            return xml;
        }
    }
}
