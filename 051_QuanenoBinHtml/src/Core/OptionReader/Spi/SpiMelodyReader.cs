/*
 * Adds a MIDI table section to the report when melody fields are configured and the bin file has
 * melody items. The table has one header per configured field and one row per melody item, each
 * cell read by a field from that item. The section element is appended under the document's first
 * child.
 */
using System.Collections.Generic;
using System.Xml;

namespace Quaneno.Bin.Html.Core.OptionReader.Spi
{
    class SpiMelodyReader : IXmlModifier
    {
        private readonly XmlLoader.IcOption _icOption;
        private readonly IOptionGetter _opget;

        public SpiMelodyReader(XmlLoader.IcOption icOption, IOptionGetter opget)
        {
            _icOption = icOption;
            _opget = opget;
        }

        public void ModifyXml(XmlDocument xml, IBinFileWarp binfile)
        {
            // With no melody fields configured, the bin file's melodies are not read at all.
            if (_icOption.MelodyOption == null)
                return;

            var root = GetMelodySection(xml, binfile);
            if (root != null) {
                xml.FirstChild.AppendChild(root);
            }
        }

        private XmlNode GetMelodySection(XmlDocument xml, IBinFileWarp binfile)
        {
            var melodys = binfile.GetMelodySection();
            // With no melody items the method returns null, so ModifyXml adds no section.
            if (melodys.Count == 0)
                return null;

            var section = xml.CreateElement("section");
            var tableSection = new Xmls.SectionTable("**Midi Section:", "midi_section");
            FillSectionTable(binfile, melodys, _opget.Get(_icOption.MelodyOption), tableSection);
            var tableNode = tableSection.GetElement(xml);
            section.AppendChild(tableNode);
            return section;
        }

        private void FillSectionTable(IBinFileWarp binfile, IList<ISectionItem> sections, IList<IOptionField> optionSet, Xmls.SectionTable xmlSectionTable)
        {
            foreach (var field in optionSet) {
                // Every field id takes the table name "midi_section" as a prefix before rows are
                // built, so header and cell ids match.
                field.SetIdPrefix(xmlSectionTable.Name);
                xmlSectionTable.AddHeader(field.GetName());
            }

            for (var i = 0; i < sections.Count; i++) {
                var row = new Xmls.SectionTableRow();

                foreach (var field in optionSet) {
                    // The field objects are shared across rows, so the order must be set to the
                    // item index before each read.
                    field.SetOrder(i);
                    var result = field.GetOption(sections[i], binfile);
                    // Each field must return a result for every item, because its text and raw
                    // text are read without a null check.
                    row.AddColumn(new Xmls.SectionTableColumn(field.GetId(), result.GetText(), result.GetRawText()));
                }

                xmlSectionTable.AddRow(row);
            }
        }

    }
}
