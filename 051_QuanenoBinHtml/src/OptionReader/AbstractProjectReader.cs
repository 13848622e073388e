/*
 * Appends the project header section under the document root in a fixed order: an info table built
 * from the subclass's option fields, then title, logo, company, HTML title, sub-title, config,
 * note text and an optional IC warning. Title, sub-title, note and warning text come from the
 * option getter through DP keys, each evaluated against the binary file. The logo, company and
 * HTML-title text come from fixed message codes. Rows of the info table are numbered through the
 * _index field, which is reset on each call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Quaneno.Bin.Html.Xmls;

namespace Quaneno.Bin.Html.OptionReader
{
    internal abstract class AbstractProjectReader : IXmlModifier
    {
        private readonly ConfigData _config;
        private readonly IOptionGetter _opget;
        /// <summary>
        /// Count of rows actually kept in the info table; it is the base for the order number
        /// handed to the next field.
        /// </summary>
        private int _index;

        protected abstract IList<IOptionField> GetOptions();

        protected AbstractProjectReader(ConfigData config, IOptionGetter opget)
        {
            _config = config;
            _opget = opget;
        }

        /// <summary>
        /// Every element goes straight onto xml.FirstChild, so the root must already be the first
        /// child; the append order here is the element order in the output.
        /// </summary>
        public void ModifyXml(XmlDocument xml, IBinFileWrap binfile)
        {
            XmlElement project = GetProject(xml, binfile);
            xml.FirstChild.AppendChild(project);

            XmlElement title = GetTitleXml(xml, binfile);
            xml.FirstChild.AppendChild(title);

            xml.FirstChild.AppendChild(GetLogo(xml));
            xml.FirstChild.AppendChild(GetCompany(xml));
            xml.FirstChild.AppendChild(GetHtmlTitle(xml));

            XmlElement subTile = GetSubTitleXml(xml, binfile);
            xml.FirstChild.AppendChild(subTile);

            XmlElement config = GetConfigXml(xml);
            xml.FirstChild.AppendChild(config);

            XmlElement note = CreateNoteXml(xml, binfile);
            xml.FirstChild.AppendChild(note);

            // The warning element is added only when its text is non-empty, so it can be absent
            // from the output.
            AppendIcWarningXml(xml, binfile);
        }

        private XmlNode GetLogo(XmlDocument xml)
        {
            var node = xml.CreateElement("logo_pic");
            node.InnerText = MessageFactory.GetText(MessageCode.M0002);
            return node;
        }
        private XmlNode GetCompany(XmlDocument xml)
        {
            var node = xml.CreateElement("company");
            node.InnerText = MessageFactory.GetText(MessageCode.M0003);
            return node;
        }

        private XmlNode GetHtmlTitle(XmlDocument xml)
        {
            var node = xml.CreateElement("html_title");
            node.InnerText = MessageFactory.GetText(MessageCode.M0004);
            return node;
        }

        private XmlElement CreateNoteXml(XmlDocument xml, IBinFileWrap binfile)
        {
            string text = _opget.Get(DP.PI_Note).GetOption(binfile, binfile).GetText();
            XmlElement xmlNote = xml.CreateElement("note_text");
            xmlNote.InnerText = text;
            return xmlNote;
        }
        private void AppendIcWarningXml(XmlDocument xml, IBinFileWrap binfile)
        {
            string icWarningText = _opget.Get(DP.PI_IC_Warning).GetOption(binfile, binfile).GetText();
            if (!string.IsNullOrEmpty(icWarningText))
            {
                XmlElement xmlNote = xml.CreateElement("ic-warning");
                xmlNote.InnerText = icWarningText;
                xml.FirstChild.AppendChild(xmlNote);
            }
        }

        private XmlElement GetConfigXml(XmlDocument xml)
        {
            XmlElement config = xml.CreateElement("config");

            // The doc type's enum name, lowercased, becomes an empty marker element, so renaming
            // an enum member changes the element name.
            XmlElement node = xml.CreateElement(_config.DocType.ToString().ToLower());
            config.AppendChild(node);

            bool addDate = true;
            if (_config.NYCoderSetting != null)
            {
                //准备者
                node = xml.CreateElement("prepared_by");
                node.InnerText = _config.NYCoderSetting.Prepare;
                config.AppendChild(node);
                // In writer-export mode a writer-export marker is added, and the date element
                // below is still emitted but left empty.
                if (_config.NYCoderSetting.QWriterExport)
                {
                    config.AppendChild(xml.CreateElement("writer-export"));
                    addDate = false;
                }
            }

            node = xml.CreateElement("date");

            config.AppendChild(node);


            if (addDate)
            {
                // The invariant culture keeps the separator a slash whatever the machine's locale.
                node.InnerText = DateTime.Now.ToString("yyyy/MM/dd", DateTimeFormatInfo.InvariantInfo);
            }


            return config;
        }

        private XmlElement GetTitleXml(XmlDocument xml, IBinFileWrap binfile)
        {
            XmlElement title = xml.CreateElement("title");
            IResult result = _opget.Get(DP.PI_Title).GetOption(binfile, binfile);
            title.InnerText = result.GetText();

            return title;
        }

        private XmlElement GetSubTitleXml(XmlDocument xml, IBinFileWrap binfile)
        {
            XmlElement title = xml.CreateElement("sub_title");
            IResult result = _opget.Get(DP.PI_SubTitle).GetOption(binfile, binfile);
            title.InnerText = result.GetText();

            return title;
        }


        private XmlElement GetProject(XmlDocument xml, IBinFileWrap binfile)
        {


            OptionTable table = new OptionTable("", "info", "info");

            IList<IOptionField> fields = GetOptions();
            // Resetting here makes row numbering start at 1 for every document built with this
            // instance.
            _index = 0;
            foreach (IOptionField field in fields)
            {
                FillTable(binfile, field, table);
            }

            return table.GetElement(xml);
        }

        /// <summary>
        /// A field with an empty name yields a spacer row. Otherwise the field is evaluated and
        /// dropped when its result is null or its text is empty. For example, fields A, unnamed, B
        /// (empty text), C give A order 1, a spacer, then B told order 2 but dropped, so C also
        /// gets order 2.
        /// </summary>
        private void FillTable(IBinFileWrap binfile, IOptionField op, OptionTable table)
        {
            if (string.IsNullOrEmpty(op.GetName()))
            {
                table.AddSpace();
                return;
            }

            // The order is set before GetOption so the field can use it while producing its text;
            // the counter only advances once the row is kept.
            op.SetOrder(_index + 1);
            IResult result = op.GetOption(binfile, binfile);

            if (result == null) return;

            string name = op.GetName();
            string option = op.GetId();
            string value = result.GetText();
            string rawValue = result.GetRawText();
            if (string.IsNullOrEmpty(value)) return;

            _index++;

            OptionTableItem item = new OptionTableItem(name, option, value, rawValue);

            item.Style = op.GetStyle();
            table.AddOption(item);
        }
    }
}
