/*
 * Appends a "Sections" section to the document's first child. It holds a table with no rows, only
 * a title plus a subtitle and raw value taken from the section-subtitle option evaluated against
 * the bin file.
 */
namespace Quaneno.Bin.Html.OptionReader.QTone
{
    using System.Xml;
    using Quaneno.Bin.Html.Util;
    using Quaneno.Bin.Html.Xmls;
    using Quaneno.Bin.Html.XmlLoader;

    internal class SectionRomSizeReader : IXmlModifier
    {
        private readonly ConfigData _config;
        private readonly IcOption _icOption;
        private readonly IOptionGetter _opget;

        public SectionRomSizeReader(ConfigData config, IcOption icOption, IOptionGetter opget)
        {
            _config = config;
            _icOption = icOption;
            _opget = opget;
        }

        #region IXmlModifier 成員

        public void ModifyXml(XmlDocument xml, IBinFileWrap binfile)
        {
            XmlElement section = xml.CreateElement("section");

            SectionTable table = new SectionTable("*Sections:", "sections");

            // Last Voice Address is Section Total ROM Size 
            // 全域最後一個 Voice Address
            IResult rom = _opget.Get(DP.Misc_SectionSubTitle).GetOption(binfile, binfile);
            table.SetSubTitle(rom.GetText());
            table.SetRaw(rom.GetRawText());

            // Only the title, subtitle and raw value are emitted, since no headers or rows are
            // added.
            section.AppendChild(table.GetElement(xml));
            xml.FirstChild.AppendChild(section);
        }

        #endregion
    }
}
