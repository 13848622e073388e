/*
 * Appends a section element with a voice table and a mute table to the document's first child when
 * the IC defines voice options. SectionTableUtil fills each table from the binary's voice or mute
 * sections. Each table takes an optional subtitle and raw text from a misc field and is dropped
 * when it ends up with no rows. Both tables share one section element, with the voice table first.
 */
namespace Quaneno.Bin.Html.Core.OptionReader.QSpeech
{
    using Quaneno.Bin.Html.Core.Util;
    using Quaneno.Bin.Html.Core.Xmls;
    using Quaneno.Bin.Core.Options;
    using System.Xml;
    using XmlLoader;

    internal class QSpeechVoiceReader : IXmlModifier
    {
        private const string VoiceSectionTitle = "**Voice Section:";
        private const string MuteSectionTitle = "**Mute Section:";
        private readonly IcOption _icOption;
        private readonly IOptionGetter _opgeter;

        public QSpeechVoiceReader(IcOption icOption, IOptionGetter opgeter)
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
            if (section != null)
            {
                secXml.AppendChild(section);
            }

            //mute
            section = GetMuteSection(xml, binfile);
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

            // The table id is derived from the title text by HtmlName.HtmlTagFilter.
            var table = new SectionTable(VoiceSectionTitle, HtmlName.HtmlTagFilter(VoiceSectionTitle));

            SetVoiceSectionSubTitle(binfile, table);

            var options = _opgeter.Get(_icOption.VoiceOption);

            SectionTableUtil.Fill(table, binfile, vList, options);

            // A table with no rows yields null, so a binary without voice sections adds no empty
            // voice table.
            if (table.RowCount == 0)
            {
                return null;
            }

            return table.GetElement(xml);
        }

        private XmlNode GetMuteSection(XmlDocument xml, IBinFileWarp binfile)
        {
            if (_icOption.MuteOption == null)
            {
                return null;
            }

            var table = new SectionTable(MuteSectionTitle, HtmlName.HtmlTagFilter(MuteSectionTitle));
            SetMuteSectionTitla(binfile, table);

            var mList = binfile.GetMuteSection();
            var options = _opgeter.Get(_icOption.MuteOption);
            SectionTableUtil.Fill(table, binfile, mList, options);

            if (table.RowCount == 0)
            {
                return null;
            }

            return table.GetElement(xml);
        }

        private void SetMuteSectionTitla(IBinFileWarp binfile, SectionTable table)
        {
            // Without a registered mute subtitle field, the table keeps no subtitle or raw text.
            // Contains is checked first so that Get is never asked for an absent field.
            if (!_opgeter.Contains(DP.Misc_MuteSectionSubTitle))
            {
                return;
            }

            var title = _opgeter.Get(DP.Misc_MuteSectionSubTitle).GetOption(binfile, binfile);
            table.SetSubTitle(title.GetText());
            table.SetRaw(title.GetRawText());
        }

        private void SetVoiceSectionSubTitle(IBinFileWarp binfile, SectionTable table)
        {
            if (!_opgeter.Contains(DP.Misc_VoiceSectionSubTitle))
            {
                return;
            }

            // The field is evaluated with the binary file passed as both of its arguments.
            var title = _opgeter.Get(DP.Misc_VoiceSectionSubTitle).GetOption(binfile, binfile);
            table.SetSubTitle(title.GetText());
            table.SetRaw(title.GetRawText());
        }
    }
}
