/*
 * Appends a section element holding the voice section table to the document's first child when the
 * IC defines voice options. ModifyXml checks the option set, and FillSectionTable wraps the result
 * of GetVoiceSection in a new section element. GetVoiceSection fills a SectionTable from the
 * binary's voice sections and sets a subtitle and raw text read through the Misc_SectionSubTitle
 * field.
 */
namespace Quaneno.Bin.Html.Core.OptionReader.NorriTec
{
    using Quaneno.Bin.Html.Core.Util;
    using Quaneno.Bin.Html.Core.Xmls;
    using System.Xml;
    using XmlLoader;

    internal class NorriTecSectionReader : IXmlModifier
    {
        private readonly IcOption _icOption;
        private readonly IOptionGetter _opgeter;

        public NorriTecSectionReader(IcOption icOption, IOptionGetter opgeter)
        {
            _icOption = icOption;
            _opgeter = opgeter;
        }

        public void ModifyXml(XmlDocument xml, IBinFileWarp binfile)
        {
            if (_icOption.VoiceOption != null)
            {
                var voice = FillSectionTable(xml, binfile);
                xml.FirstChild.AppendChild(voice);
            }
        }

        private XmlNode FillSectionTable(XmlDocument xml, IBinFileWarp binfile)
        {
            var secXml = xml.CreateElement("section");

            //voice
            var section = GetVoiceSection(xml, binfile);
            // GetVoiceSection returns null when there are no voice options; the section element is
            // then returned empty.
            if (section != null)
            {
                secXml.AppendChild(section);
            }

            return secXml;
        }

        private XmlNode GetVoiceSection(XmlDocument xml, IBinFileWarp binfile)
        {
            if (_icOption.VoiceOption == null)
            {
                return null;
            }

            var vList = binfile.GetVoiceSection();

            var table = new SectionTable("*Section:", "section");
            SetVoiceSectionSubTitle(binfile, table);

            var options = _opgeter.Get(_icOption.VoiceOption);

            SectionTableUtil.Fill(table, binfile, vList, options);

            return table.GetElement(xml);
        }

        private void SetVoiceSectionSubTitle(IBinFileWarp binfile, SectionTable table)
        {
            // The subtitle field is evaluated with the binary file passed as both of its
            // arguments.
            var title = _opgeter.Get(DP.Misc_SectionSubTitle).GetOption(binfile, binfile);
            table.SetSubTitle(title.GetText());
            table.SetRaw(title.GetRawText());
        }
    }
}
