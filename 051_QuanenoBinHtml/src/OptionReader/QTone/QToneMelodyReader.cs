/*
 * When the IC defines a melody option set and the bin file has melody sections, appends a new
 * section with a "Melody Section" table under the document's first child. GetMelodySection returns
 * null when there are no melody items, and then nothing is appended. FillSectionTable first
 * prefixes every option id and writes the headers, then emits one row per melody item, evaluating
 * every option against it.
 */
namespace Quaneno.Bin.Html.OptionReader.QTone
{
    using System.Collections.Generic;
    using System.Xml;
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Html.Util;
    using Quaneno.Bin.Html.Xmls;
    using Quaneno.Bin.Html.XmlLoader;

    internal class QToneMelodyReader : IXmlModifier
    {
        private readonly IcOption _icOption;
        private readonly IOptionGetter _opget;

        public QToneMelodyReader(IcOption icOption, IOptionGetter opget)
        {
            _icOption = icOption;
            _opget = opget;
        }

        #region IXmlModifier 成員

        public void ModifyXml(XmlDocument xml, IBinFileWrap binfile)
        {
            if (_icOption.MelodyOption == null)
            {
                return;
            }

            XmlNode melodySection = GetMelodySection(xml, binfile);
            if (melodySection != null)
            {
                xml.FirstChild.AppendChild(melodySection);
            }
        }

        #endregion

        private XmlNode GetMelodySection(XmlDocument xml, IBinFileWrap binfile)
        {
            IList<ISectionItem> sections = binfile.GetMelodySection();

            // if no melody, return
            if (sections.Count == 0)
            {
                return null;
            }

            // The table is wrapped in its own section element so it becomes a separate section of
            // the document.
            var section = xml.CreateElement("section");

            // Melody Section
            var melodyTable = new SectionTable("**Melody Section:", "voice_section");
            FillSectionTable(binfile, sections, _opget.Get(_icOption.MelodyOption), melodyTable);
            XmlElement melodySection = melodyTable.GetElement(xml);

            section.AppendChild(melodySection);
            return section;
        }

        private void FillSectionTable(IBinFileWrap binfile,
                                      IList<ISectionItem> sections,
                                      IList<IOptionField> optionSet,
                                      SectionTable xmlSectionTable)
        {
            // Set Id and Add header text
            foreach (IOptionField option in optionSet)
            {
                // Ids and headers are set once, before any row, so each column id carries the
                // table's name prefix.
                option.SetIdPrefix(xmlSectionTable.Name);
                xmlSectionTable.AddHeader(option.GetName());
            }

            // Fill Value
            for (int idx = 0; idx < sections.Count; idx++)
            {
                var row = new SectionTableRow();
                foreach (IOptionField option in optionSet)
                {
                    // The order is set before evaluating, so each row is computed with its own
                    // zero-based index (0 for the first melody).
                    option.SetOrder(idx);
                    IResult optionResult = option.GetOption(sections[idx], binfile);

                    // Precondition: GetOption must return a result here, because it is
                    // dereferenced without a null check.
                    row.AddColumn(new SectionTableColumn(option.GetId(), optionResult.GetText(), optionResult.GetRawText()));
                }

                xmlSectionTable.AddRow(row);
            }
        }
    }
}
