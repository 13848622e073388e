/*
 * Appends a voice section built from the bin file's voice items when voice fields are configured.
 * GetVoiceSection sets an optional subtitle, fills one row per voice item through
 * SectionTableUtil, and drops the table when no rows result. FillSectionTable wraps whatever
 * remains in a section element.
 */
using System.Xml;
using Quaneno.Bin.Html.Core.Util;
using Quaneno.Bin.Html.Core.Xmls;

namespace Quaneno.Bin.Html.Core.OptionReader.Spi
{
    class SpiVoiceReader : IXmlModifier
    {
        private const string VoiceSectionTitle = "**Voice Section:";

        private readonly XmlLoader.IcOption _icOption;
        private readonly IOptionGetter _opgeter;

        public SpiVoiceReader(XmlLoader.IcOption icOption, IOptionGetter opgeter)
        {
            _icOption = icOption;
            _opgeter = opgeter;
        }

        public void ModifyXml(XmlDocument xml, IBinFileWarp binfile)
        {
            // Once voice options exist, the section is always appended, and it is empty when the
            // table had no rows.
            if (_icOption.VoiceOption != null) {
                var voice = FillSectionTable(xml, binfile);
                xml.FirstChild.AppendChild(voice);
            }
        }

        private XmlNode FillSectionTable(XmlDocument xml, IBinFileWarp binfile)
        {
            var section = xml.CreateElement("section");
            var voiceSection = GetVoiceSection(xml, binfile);
            if (voiceSection != null) {
                section.AppendChild(voiceSection);
            }

            return section;
        }



        XmlNode GetVoiceSection(XmlDocument xml, IBinFileWarp binfile)
        {
            // The method repeats the option check so it also returns null when called on its own
            // without voice options.
            if (_icOption.VoiceOption == null)
                return null;

            var voices = binfile.GetVoiceSection();
            // The table id is the title with HTML tags filtered out.
            var table = new SectionTable(VoiceSectionTitle, HtmlName.HtmlTagFilter(VoiceSectionTitle));

            // The subtitle is set before rows are filled, and it stays unset when the option
            // getter has no voice subtitle entry.
            SetVoiceSectionSubTitle(binfile, table);

            SectionTableUtil.Fill(table, binfile, voices, _opgeter.Get(_icOption.VoiceOption));


            // When filling yields no rows the table is dropped, leaving the outer section empty.
            if (table.RowCount == 0) {
                return null;
            }

            return table.GetElement(xml);
        }

        private void SetVoiceSectionSubTitle(IBinFileWarp binfile, SectionTable table)
        {
            if (!_opgeter.Contains(DP.Misc_VoiceSectionSubTitle))
                return;

            // The subtitle field is expected to return a result once the entry exists, because its
            // text is read without a null check.
            var result = _opgeter.Get(DP.Misc_VoiceSectionSubTitle).GetOption(binfile, binfile);
            table.SetSubTitle(result.GetText());
            table.SetRaw(result.GetRawText());
        }
    }
}
