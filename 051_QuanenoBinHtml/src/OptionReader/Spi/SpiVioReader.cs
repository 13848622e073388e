/*
 * Adds an action section when an action option set is configured and the bin file has action
 * entries. The section holds one header per option field and one row per entry, and it is wrapped
 * in a section element appended to the document root.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Util;
using Quaneno.Bin.Html.Xmls;
using Quaneno.Bin.Html.XmlLoader;
using System.Collections.Generic;
using System.Xml;

namespace Quaneno.Bin.Html.OptionReader.Spi
{
    class SpiVioReader : IXmlModifier
    {
        private readonly IcOption _icOption;
        private readonly IOptionGetter _opget;
        public SpiVioReader(IcOption icOption, IOptionGetter opget)
        {
            _icOption = icOption;
            _opget = opget;
        }
        
        public void ModifyXml(XmlDocument xml, IBinFileWrap binfile)
        {
            if (_icOption.SpiActionOption == null)
            {
                return;
            }
            XmlNode section = GetSectionNode(xml, binfile);
            if (section != null)
            {
                xml.FirstChild.AppendChild(section);
            }
        }

        /// <summary>
        /// Headers are added once, with the table name shared as the id prefix of every field. For
        /// each entry, every field is set to that row's order before it reads the entry, so each
        /// cell's id and text belong to row i.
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

        private XmlNode GetSectionNode(XmlDocument xml, IBinFileWrap binfile)
        {
            IList<ISectionItem> values = binfile.GetSpiActionSection();
            // An empty action list yields null, and ModifyXml then adds nothing.
            if (values.Count == 0)
            {
                return null;
            }

            XmlElement section = xml.CreateElement("section");

            SectionTable sts = new SectionTable("**Action Section:", "action_section");
            FillSectionTable(binfile, values, _opget.Get(_icOption.SpiActionOption), sts);
            XmlElement sectionTable = sts.GetElement(xml);
            section.AppendChild(sectionTable);

            return section;
        }
    }
}
