/*
 * When the IC has a Micron option, builds an "**Options:" table from the getter's fields. It fills
 * the table with values from the bin file, wraps it in a "function" element and appends that under
 * the document's first child.
 */
using System.Collections.Generic;
using System.Xml;
using Quaneno.Bin.Html.Util;
using Quaneno.Bin.Html.XmlLoader;
using Quaneno.Bin.Html.Xmls;

namespace Quaneno.Bin.Html.OptionReader.Nyasm
{
    internal class MicronOptionReader : IXmlModifier
    {
        private readonly IcOption _icOption;
        private readonly IOptionGetter _opget;

        public MicronOptionReader(IcOption icOption, IOptionGetter opget)
        {
            _icOption = icOption;
            _opget = opget;
        }

        public void ModifyXml(XmlDocument xml, IBinFileWrap binfile)
        {
            // Without a Micron option the document is left unchanged.
            if (_icOption.MicronOption == null) return;

            XmlElement funcXml = GetFunctionXml(xml, binfile);
            xml.FirstChild.AppendChild(funcXml);
        }

        private XmlElement GetFunctionXml(XmlDocument xml, IBinFileWrap binfile)
        {
            // The table is filled before GetFunctionXml builds any XML.
            OptionTable table = new OptionTable("**Options:", "option");

            IList<IOptionField> options = _opget.Get(_icOption.MicronOption);
            OptionTableUtil.Fill(table, binfile, options);

            // The wrapper gives the options table the "function" parent that other readers append
            // their option tables to.
            XmlElement funcXml = xml.CreateElement("function");
            XmlElement funcNote = table.GetElement(xml);

            funcXml.AppendChild(funcNote);
            return funcXml;
        }
    }
}
