/*
 * For chips of the Kxxd series only, builds a function element holding the options table read from
 * the configured micron option fields. That element is appended under the document's first child.
 */
using System.Xml;

namespace Quaneno.Bin.Html.Core.OptionReader.Spi
{
    class SpiOptionReader : IXmlModifier
    {
        private readonly XmlLoader.IcOption _icOption;
        private readonly IOptionGetter _opget;

        public SpiOptionReader(XmlLoader.IcOption icOption, IOptionGetter opget)
        {
            _icOption = icOption;
            _opget = opget;
        }

        public void ModifyXml(XmlDocument xml, IBinFileWarp binfile)
        {
            // Any other chip series gets no function element, even when micron options are
            // configured.
            if (binfile.GetChip().ChipSeries != ChipSeries.Kxxd)
                return;

            if (_icOption.MicronOption != null) {
                var func = GetFunctionXml(xml, binfile);
                xml.FirstChild.AppendChild(func);
            }
        }

        XmlElement GetFunctionXml(XmlDocument xml, IBinFileWarp binfile)
        {
            var optionTable = new Xmls.OptionTable("**Options:", "option");
            var opset = _opget.Get(_icOption.MicronOption);
            Util.OptionTableUtil.Fill(optionTable, binfile, opset);
            // The function element is created here and wraps the options table, instead of coming
            // from a base class as in the QTone reader.
            var func = xml.CreateElement("function");
            var funcs = optionTable.GetElement(xml);
            func.AppendChild(funcs);
            return func;
        }
    }
}
