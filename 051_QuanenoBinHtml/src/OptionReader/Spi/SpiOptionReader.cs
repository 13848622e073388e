/*
 * Adds an options table when a micron option set is configured. OptionTableUtil fills the table
 * from the bin file with the configured fields, and the table is placed inside a function element
 * appended to the document root.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.Util;
using Quaneno.Bin.Html.Xmls;
using Quaneno.Bin.Html.XmlLoader;
using System.Collections.Generic;
using System.Xml;

namespace Quaneno.Bin.Html.OptionReader.Spi
{
    class SpiOptionReader : IXmlModifier
    {
        private readonly IcOption _icOption;
        private readonly IOptionGetter _opget;

        public SpiOptionReader(IcOption icOption, IOptionGetter opget)
        {
            _icOption = icOption;
            _opget = opget;
        }
        
        public void ModifyXml(XmlDocument xml, IBinFileWrap binfile)
        {
            // Without a micron option configured, this reader adds nothing.
            if (_icOption.MicronOption != null)
            {
                XmlElement function = GetFunctionXml(xml, binfile);
                if (function != null)
                {
                    xml.FirstChild.AppendChild(function);
                }
            }
        }
        
        private XmlElement GetFunctionXml(XmlDocument xml, IBinFileWrap binfile)
        {
            OptionTable spiOptionTable = new OptionTable("**Options:", "option");
            IList<IOptionField> optionSet = _opget.Get(_icOption.MicronOption);
            OptionTableUtil.Fill(spiOptionTable, binfile, optionSet);
            // A table with no entries yields null, so no empty function element reaches the
            // document.
            if (spiOptionTable.Count() == 0)
            {
                return null;
            }

            XmlElement functionNode = xml.CreateElement("function");
            XmlElement optionTable = spiOptionTable.GetElement(xml);
            functionNode.AppendChild(optionTable);
            return functionNode;
        }
    }
}
