/*
 * Adds a melody section to the report when a melody option is configured and the bin file has at
 * least one melody entry. GetMelodySection builds a section table with one header per option field
 * and one row per entry. It wraps the table in a section element, and ModifyXml appends that
 * element to the document root.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Util;
using Quaneno.Bin.Html.Xmls;
using Quaneno.Bin.Html.XmlLoader;
using System.Collections.Generic;
using System.Xml;

namespace Quaneno.Bin.Html.OptionReader.Spi
{
    class SpiMelodyReader : IXmlModifier
    {
        private readonly IcOption _icOption;
        private readonly IOptionGetter _opget;

        public SpiMelodyReader(IcOption icOption, IOptionGetter opget)
        {
            _icOption = icOption;
            _opget = opget;
        }

        public void ModifyXml(XmlDocument xml, IBinFileWrap binfile)
        {
            if (_icOption.MelodyOption == null)
            {
                return;
            }
            XmlNode section = GetMelodySection(xml, binfile);
            if (section != null)
            {
                xml.FirstChild.AppendChild(section);
            }
        }

        /// <summary>
        /// Returns null for an empty melody list, so ModifyXml adds nothing rather than an empty
        /// table.
        /// </summary>
        private XmlNode GetMelodySection(XmlDocument xml, IBinFileWrap binfile)
        {
            IList<ISectionItem> values = binfile.GetMelodySection();
            if (values.Count == 0)
            {
                return null;
            }

            XmlElement section = xml.CreateElement("section");

            SectionTable melodyTable = new SectionTable("**Midi Section:", "midi_section");
            FillSectionTable(binfile, values, _opget.Get(_icOption.MelodyOption), melodyTable);
            XmlElement sectionTable = melodyTable.GetElement(xml);
            section.AppendChild(sectionTable);

            return section;
        }

        /// <summary>
        /// Headers are added once, from the field names, and each field takes the table name as its
        /// id prefix. For row i, every field is given order i before it reads that entry, so each
        /// cell's id and value match the row.
        /// </summary>
        private void FillSectionTable(IBinFileWrap binfile, IList<ISectionItem> sections, IList<IOptionField> optionSet, SectionTable xmlSectionTable)
        {
            foreach (IOptionField option in optionSet)
            {
                option.SetIdPrefix(xmlSectionTable.Name);
                xmlSectionTable.AddHeader(option.GetName());
            }

            for (int i = 0; i < sections.Count; i++)
            {
                SectionTableRow row = new SectionTableRow();
                foreach (IOptionField option in optionSet)
                {
                    option.SetOrder(i);
                    IResult result = option.GetOption(sections[i], binfile);
                    row.AddColumn(new SectionTableColumn(option.GetId(), result.GetText(), result.GetRawText()));
                }
                xmlSectionTable.AddRow(row);
            }
        }
    }
}
