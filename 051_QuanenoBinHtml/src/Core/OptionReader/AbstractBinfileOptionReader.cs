/*
 * Builds the report XML for a binary file. GetXml creates a document holding one empty project
 * root, then runs each modifier from the subclass's GetModifiers against that same document, in
 * list order, so later modifiers see what earlier ones added.
 */
using System.Collections.Generic;
using System.Xml;

namespace Quaneno.Bin.Html.Core.OptionReader
{
    internal abstract class AbstractBinfileOptionReader : IBinfileOptionReader
    {
        /// <summary>
        /// なんかうまくネーミングできない
        /// </summary>
        /// <returns></returns>
        protected abstract IList<IXmlModifier> GetModifiers();

        /// <summary>
        /// Both maps are initialized from config here, before any subclass constructor body runs,
        /// so subclasses can build their OptionGetter over maps that are ready.
        /// </summary>
        protected AbstractBinfileOptionReader(IConfigImp config, IOptionMap optionMap, IRuleMap ruleMap)
        {
            optionMap.Init(config);
            ruleMap.Init(config);
        }

        public XmlDocument GetXml(IBinFileWarp binfile)
        {
            var xml = new XmlDocument();
            xml.AppendChild(xml.CreateElement("project"));
            return ModifyXml(xml, binfile);
        }

        private XmlDocument ModifyXml(XmlDocument xml, IBinFileWarp binfile)
        {
            foreach (IXmlModifier m in GetModifiers())
            {
                m.ModifyXml(xml, binfile);
            }

            return xml;

        }
    }

}
