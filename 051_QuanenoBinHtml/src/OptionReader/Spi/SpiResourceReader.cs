/*
 * Builds one resource section table from three hooks: the option list, the bin file entries, and
 * the empty table to fill. ModifyXml skips the section when the option list is null or there are
 * no entries. Otherwise it adds headers from the field names and one row per entry, then appends
 * the section to the document root. Subclasses override the hooks to render other resource
 * sections with the same logic.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Xmls;
using Quaneno.Bin.Html.XmlLoader;
using System.Collections.Generic;
using System.Xml;

namespace Quaneno.Bin.Html.OptionReader.Spi
{
    internal class SpiResourceReader : IXmlModifier
    {
        readonly IcOption _icOption;
        readonly IOptionGetter _opget;

        /// <summary>
        /// A null list here switches the whole reader off for the current configuration.
        /// </summary>
        protected virtual List<DP> GetDPList()
        {
            return _icOption.SpiResourceOption;
        }

        protected virtual IList<ISectionItem> GetModel(IBinFileWrap binfile)
        {
            return binfile.GetSpiResourceSection();
        }

        protected virtual SectionTable CreateXmlSectionTable()
        {
            return new SectionTable("**User Defined Section:", "user_defined_section");
        }

        public SpiResourceReader(IcOption icOption, IOptionGetter opget)
        {
            _icOption = icOption;
            _opget = opget;
        }

        public void ModifyXml(XmlDocument xml, IBinFileWrap binfile)
        {
            // GetDPList is virtual, so a subclass's own option list decides whether anything is
            // rendered.
            if (GetDPList() == null)
            {
                return;
            }
            XmlNode section = GetSectionNode(xml, binfile);
            if (section != null)
            {
                xml.FirstChild.AppendChild(section);
            }
        }

        private XmlNode GetSectionNode(XmlDocument xml, IBinFileWrap binfile)
        {
            var values = GetModel(binfile);
            // Returns null when there are no entries, so no empty section is appended.
            if (values.Count == 0)
            {
                return null;
            }

            XmlElement section = xml.CreateElement("section");

            var Table = CreateXmlSectionTable();
            FillSectionTable(binfile, values, _opget.Get(GetDPList()), Table);
            XmlElement sectionTable = Table.GetElement(xml);
            section.AppendChild(sectionTable);

            return section;
        }

        /// <summary>
        /// Each field gets the table name as its id prefix. For each row it also gets the row index
        /// as its order, and this is set before the entry is read so that each cell's id and value
        /// belong to row i.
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
