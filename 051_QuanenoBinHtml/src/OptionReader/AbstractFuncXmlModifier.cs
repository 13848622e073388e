/*
 * Base for modifiers that write into the /project/function element: it finds that element,
 * creating and appending it under project on first use, then passes it to the subclass's
 * ModifyFuncXml.
 */
using System.Xml;

namespace Quaneno.Bin.Html.OptionReader
{
    internal abstract class AbstractFuncXmlModifier: IXmlModifier
    {
        protected abstract void ModifyFuncXml(XmlNode funcXml, IBinFileWrap binfile);

        public void ModifyXml(XmlDocument xml, IBinFileWrap binfile)
        {
            XmlNode funcXml = GetFunctionXml(xml);

            ModifyFuncXml(funcXml, binfile);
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
    }
}
