/*
 * When the IC has a voice option, adds a "section" element holding a voice section table under the
 * document's first child. The rows come from the bin file's voice section list and are filled with
 * the voice option's fields. A sub-title read from the bin file is also set on the table.
 */
using Quaneno.Bin.Html.Util;
using Quaneno.Bin.Html.XmlLoader;
using Quaneno.Bin.Html.Xmls;
using System.Collections.Generic;
using System.Xml;

namespace Quaneno.Bin.Html.OptionReader.NorriTec
{
    internal class NorriTecSectionReader : IXmlModifier
    {
        private readonly IcOption _icOption;
        private readonly IOptionGetter _opgeter;

        public NorriTecSectionReader(IcOption icOption, IOptionGetter opgeter)
        {
            _icOption = icOption;
            _opgeter = opgeter;
        }

        public void ModifyXml(XmlDocument xml, IBinFileWrap binfile)
        {
            if (_icOption.VoiceOption != null)
            {
                // The "section" element is built first and appended only after it is complete.
                XmlNode sectionTable = FillSectionTable(xml, binfile);

                // The table is attached to the document's first child, so that root must already
                // exist.
                xml.FirstChild.AppendChild(sectionTable);
            }
        }

        private XmlNode FillSectionTable(XmlDocument xml, IBinFileWrap binfile)
        {
            var table = xml.CreateElement("section");

            XmlNode node = GetVoiceSection(xml, binfile);
            // GetVoiceSection gives null only when there is no voice option, and ModifyXml has
            // already ruled that out.
            if (node != null)
                table.AppendChild(node);

            return table;
        }

        private XmlNode GetVoiceSection(XmlDocument xml, IBinFileWrap binfile)
        {
            if (_icOption.VoiceOption == null) return null;

            IList<ISectionItem> list = binfile.GetVoiceSection();

            // The id "section" is given directly here, not derived from the title.
            SectionTable table = new SectionTable("*Section:", "section");
            // The sub-title is set before Fill runs.
            SetVoiceSectionSubTitle(binfile, table);

            SectionTableUtil.Fill(table, binfile, list, _opgeter.Get(_icOption.VoiceOption));
            return table.GetElement(xml);
        }

        private void SetVoiceSectionSubTitle(IBinFileWrap binfile, SectionTable table)
        {
            // The bin file is passed as both the target and the file. The sub-title field is
            // looked up without first checking that the getter contains it.
            IResult result = _opgeter.Get(DP.Misc_SectionSubTitle).GetOption(binfile, binfile);
            table.SetSubTitle(result.GetText());
            // The raw text is kept next to the formatted sub-title.
            table.SetRaw(result.GetRawText());
        }
    }
}
