/*
 * Appends a section element holding a "*Sections:" table with id "sections" to the document's
 * first child every time it runs. The table gets only a subtitle and raw text, read from the
 * Misc_SectionSubTitle field with the binary file as both arguments. No rows are added.
 */
namespace Quaneno.Bin.Html.Core.OptionReader.QTone
{
    using Quaneno.Bin.Html.Core.Xmls;
    using System.Xml;
    using XmlLoader;

    internal class SectionRomSizeReader : IXmlModifier
    {
        private readonly IConfigImp _config;
        private readonly IcOption _icOption;
        private readonly IOptionGetter _opget;

        public SectionRomSizeReader(IConfigImp config, IcOption icOption, IOptionGetter opget)
        {
            _config = config;
            _icOption = icOption;
            _opget = opget;
        }

        public void ModifyXml(XmlDocument xml, IBinFileWarp binfile)
        {
            var secXml = xml.CreateElement("section");
            SectionTable table = new SectionTable("*Sections:", "sections");
            var sub = _opget.Get(DP.Misc_SectionSubTitle).GetOption(binfile, binfile);
            table.SetSubTitle(sub.GetText());
            table.SetRaw(sub.GetRawText());
            secXml.AppendChild(table.GetElement(xml));
            xml.FirstChild.AppendChild(secXml);
        }
    }
}
