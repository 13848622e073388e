/*
 * Gives modifiers a shared function element to work on. ModifyXml finds /project/function,
 * creating it under /project on first use, and hands it to the subclass's ModifyFuncXml, so every
 * such modifier writes into one element; /project must already exist.
 */
using System.Xml;

namespace Quaneno.Bin.Html.Core.OptionReader
{
    internal abstract class AbstractFuncXmlModifier : IXmlModifier
    {
        protected abstract void ModifyFuncXml(XmlNode funcXml, IBinFileWarp binfile);

        public void ModifyXml(XmlDocument xml, IBinFileWarp binfile)
        {
            XmlNode node = GetFunctionXml(xml);
            ModifyFuncXml(node, binfile);
        }

        private XmlNode GetFunctionXml(XmlDocument xml)
        {
            XmlNode funcXml = xml.SelectSingleNode("/project/function");
            if (funcXml == null)
            {
                funcXml = xml.CreateElement("function");
                xml.SelectSingleNode("/project").AppendChild(funcXml);
            }

            return funcXml;
        }

        protected AbstractFuncXmlModifier()
        {
        }
    }

}
