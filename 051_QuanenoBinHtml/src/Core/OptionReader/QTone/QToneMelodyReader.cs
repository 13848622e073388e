/*
 * Adds a melody table section to the report XML when melody fields are configured and the bin file
 * has at least one melody item. ModifyXml checks the option first. GetMelodySection wraps a
 * SectionTable in a section element. FillSectionTable gives it one header per field and one row
 * per melody item. The finished section is appended under the document's first child.
 */
using System.Collections.Generic;
using System.Xml;
using Quaneno.Bin.Html.Core.Xmls;

namespace Quaneno.Bin.Html.Core.OptionReader.QTone
{
    class QToneMelodyReader : IXmlModifier
    {
        private readonly XmlLoader.IcOption _icOption;
        private readonly IOptionGetter _opget;

        public QToneMelodyReader(XmlLoader.IcOption icOption, IOptionGetter opget)
        {
            _icOption = icOption;
            _opget = opget;
        }

        public void ModifyXml(XmlDocument xml, IBinFileWarp binfile)
        {
            // With no melody fields configured there is no section at all, even if the bin file
            // holds melodies.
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
            // An empty melody list returns null, so ModifyXml appends nothing rather than an empty
            // table.
            if (melodys.Count == 0)
                return null;

            var section = xml.CreateElement("section");
            var tableSection = new SectionTable("**Melody Section:", "voice_section");
            FillSectionTable(binfile, melodys, _opget.Get(_icOption.MelodyOption), tableSection);
            var tableNode = tableSection.GetElement(xml);
            section.AppendChild(tableNode);
            return section;
        }

        private void FillSectionTable(IBinFileWarp binfile, IList<ISectionItem> sections, IList<IOptionField> optionSet, SectionTable xmlSectionTable)
        {
            foreach (var field in optionSet) {
                // Headers are set before any row is read, and each field's id gets the table name
                // as a prefix, so column ids in every row share that prefix.
                field.SetIdPrefix(xmlSectionTable.Name);
                xmlSectionTable.AddHeader(field.GetName());
            }

            for (var i = 0; i < sections.Count; i++) {
                var row = new SectionTableRow();

                foreach (var field in optionSet) {
                    // The same field objects are reused for every row, so the row index must be
                    // set before GetOption reads item i; three melodies give orders 0, 1 and 2.
                    field.SetOrder(i);
                    var result = field.GetOption(sections[i], binfile);
                    // GetOption is expected to return a result here, because its text and raw text
                    // are used without a null check.
                    row.AddColumn(new SectionTableColumn(field.GetId(), result.GetText(), result.GetRawText()));
                }

                xmlSectionTable.AddRow(row);
            }
        }

    }
}
