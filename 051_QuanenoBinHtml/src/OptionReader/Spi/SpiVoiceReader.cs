/*
 * Adds the voice section of an SPI document. When the IC defines a voice option set, a new section
 * element is appended under the document's first child. It contains a "Voice Section" table filled
 * by SectionTableUtil from the bin file's voice items. A table without rows is dropped, leaving
 * the section empty. For SPI-family chips, the table subtitle shows the total voice length
 * computed by SpiVoiceSectionTimeService.
 */
namespace Quaneno.Bin.Html.OptionReader.Spi
{
    using System.Collections.Generic;
    using System.Xml;
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;
    using Quaneno.Core;
    using Quaneno.Bin.Html.Service;
    using Quaneno.Bin.Html.Util;
    using Quaneno.Bin.Html.Xmls;
    using Quaneno.Bin.Html.XmlLoader;

    internal class SpiVoiceReader : IXmlModifier
    {
        private const string VoiceSectionTitle = "**Voice Section:";
        private readonly IcOption _icOption;
        private readonly IOptionGetter _opgeter;

        public SpiVoiceReader(IcOption icOption, IOptionGetter opgeter)
        {
            _icOption = icOption;
            _opgeter = opgeter;
        }

        #region IXmlModifier 成員

        public void ModifyXml(XmlDocument xml, IBinFileWrap binfile)
        {
            if (_icOption.VoiceOption != null)
            {
                XmlNode vSections = FillSectionTable(xml, binfile);
                // The section element is appended even when it holds no voice table.
                xml.FirstChild.AppendChild(vSections);
            }
        }

        #endregion

        private XmlNode FillSectionTable(XmlDocument xml, IBinFileWrap binfile)
        {
            XmlElement sectionTables = xml.CreateElement("section");

            XmlNode voiceTable = GetVoiceSection(xml, binfile);
            if (voiceTable != null)
            {
                sectionTables.AppendChild(voiceTable);
            }

            return sectionTables;
        }

        private XmlNode GetVoiceSection(XmlDocument xml, IBinFileWrap binfile)
        {
            if (_icOption.VoiceOption == null)
            {
                return null;
            }

            IList<ISectionItem> sections = binfile.GetVoiceSection();
            // The table id is derived from the title by HtmlName.HtmlTagFilter rather than set
            // separately.
            var table = new SectionTable(VoiceSectionTitle, HtmlName.HtmlTagFilter(VoiceSectionTitle));
            SectionTableUtil.Fill(table, binfile, sections, _opgeter.Get(_icOption.VoiceOption));

            // An empty voice list yields no table at all, not a header-only one.
            if (table.RowCount == 0)
            {
                return null;
            }

            if (binfile.GetChip().ChipFamily == ChipFamily.SPI)
            {
                ShowTotalVoiceTimeAsSubTitle(table, binfile);
            }

            return table.GetElement(xml);
        }

        private void ShowTotalVoiceTimeAsSubTitle(SectionTable table, IBinFileWrap binfile)
        {
            var totalVoiceLengthService = new SpiVoiceSectionTimeService();
            long totalVoiceTime = totalVoiceLengthService.GetTotalVoiceTime(binfile);
            // The subtitle has the form "(Total Length: <time>)", with the time formatted by
            // TextFormat.ConvertToStrTime.
            string totalTimeStr = string.Format("(Total Length: {0})", TextFormat.ConvertToStrTime(totalVoiceTime));
            table.SetSubTitle(totalTimeStr);
        }
    }
}
