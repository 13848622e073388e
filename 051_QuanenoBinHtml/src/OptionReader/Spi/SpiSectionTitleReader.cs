/*
 * Appends a "Sections" heading when voice or resource options are configured. The heading is an
 * empty section table, and in SpiReader's order it comes before the section tables that later
 * readers add.
 */
using Quaneno.Bin.Html.Xmls;
using Quaneno.Bin.Html.XmlLoader;
using System.Xml;

namespace Quaneno.Bin.Html.OptionReader.Spi
{
    class SpiSectionTitleReader : IXmlModifier
    {
        private readonly IcOption _icOption;

        public SpiSectionTitleReader(IcOption icOption)
        {
            _icOption = icOption;
        }

        public void ModifyXml(XmlDocument xml, IBinFileWrap binfile)
        {
            // Nothing is added when neither option is configured.
            if (_icOption.VoiceOption == null && _icOption.SpiResourceOption == null)
            {
                return;
            }

            XmlElement section = xml.CreateElement("section");
            SectionTable table = new SectionTable("*Sections:", "sections");
            section.AppendChild(table.GetElement(xml));
            xml.FirstChild.AppendChild(section);
        }
    }
}
