/*
 * Fills the project section. ModifyXml appends a fixed sequence of elements under the document's
 * first child: an info table, title, logo, company, HTML title, sub-title, config block and note.
 * Title, sub-title and note text come from option fields fetched through the option getter, while
 * logo, company and HTML title come from fixed message codes. The info table rows come from the
 * subclass's GetOptions list, and a running counter gives each shown row its order number.
 */
using System.Collections.Generic;
using Quaneno.Bin.Html.Core.Xmls;
using System.Xml;

namespace Quaneno.Bin.Html.Core.OptionReader
{
    /// <summary>
    /// Projectセクション以下のOptionを読み出す
    /// </summary>
    internal abstract class AbstractProjectReader : IXmlModifier
    {
        /// <summary>
        /// Read only by GetConfigXml, for the document type and, when the config is a coder config,
        /// the preparer name.
        /// </summary>
        private readonly IConfigImp _config;
        private readonly IOptionGetter _opget;

        //リアルタイムで値の変わるIndex
        private int _index;

        protected AbstractProjectReader(IConfigImp config, IOptionGetter opget)
        {
            _config = config;
            _opget = opget;
        }

        public void ModifyXml(XmlDocument xml, IBinFileWarp binfile)
        {
            XmlElement project = GetProject(xml, binfile);
            // xml.FirstChild is the project root that GetXml creates, so the order of these
            // appends fixes the child order in the output.
            xml.FirstChild.AppendChild(project);

            XmlElement title = GetTitleXml(xml, binfile);
            xml.FirstChild.AppendChild(title);

            xml.FirstChild.AppendChild(GetLogo(xml));
            xml.FirstChild.AppendChild(GetCompany(xml));
            xml.FirstChild.AppendChild(GetHtmlTitle(xml));

            XmlElement sub = GetSubTitleXml(xml, binfile);
            xml.FirstChild.AppendChild(sub);

            XmlElement cfg = GetConfigXml(xml);
            xml.FirstChild.AppendChild(cfg);

            XmlElement nt = CreateNoteXml(xml, binfile);
            xml.FirstChild.AppendChild(nt);
        }

        private XmlNode GetLogo(XmlDocument xml)
        {
            XmlElement ret = xml.CreateElement("logo_pic");
            ret.InnerText = MessageFactory.GetText(MessageCode.M0002);
            return ret;
        }

        private XmlNode GetCompany(XmlDocument xml)
        {
            XmlElement ret = xml.CreateElement("company");
            ret.InnerText = MessageFactory.GetText(MessageCode.M0003);
            return ret;
        }

        private XmlNode GetHtmlTitle(XmlDocument xml)
        {
            XmlElement ret = xml.CreateElement("html_title");
            ret.InnerText = MessageFactory.GetText(MessageCode.M0004);
            return ret;
        }

        private XmlElement CreateNoteXml(XmlDocument xml, IBinFileWarp binfile)
        {
            string tx = _opget.Get(DP.PI_Note).GetOption(binfile, binfile).GetText();

            XmlElement note = xml.CreateElement("note_text");
            note.InnerText = tx;

            return note;
        }

        /// <summary>
        /// Builds the config block. An empty element named after the lower-cased document type acts
        /// as a marker, prepared_by is added only when the config is an ICoderConfig, and the date
        /// is the local current date written as year/month/day with a four-digit year.
        /// </summary>
        private XmlElement GetConfigXml(XmlDocument xml)
        {
            XmlElement cfg = xml.CreateElement("config");

            //ドキュメント種類
            XmlElement optvalue = xml.CreateElement(_config.DocType.ToString().ToLower());
            cfg.AppendChild(optvalue);

            var cfg_cdr = _config as ICoderConfig;
            if (cfg_cdr != null)
            {
                optvalue = xml.CreateElement("prepared_by");
                optvalue.InnerText = cfg_cdr.Prepare;
                cfg.AppendChild(optvalue);
            }

            optvalue = xml.CreateElement("date");
            optvalue.InnerText = System.DateTime.Now.ToString("yyyy/MM/dd");
            cfg.AppendChild(optvalue);

            return cfg;
        } //GetConfigXml 

        private XmlElement GetTitleXml(XmlDocument xml, IBinFileWarp binfile)
        {
            XmlElement optvalue = xml.CreateElement("title");
            IResult r = _opget.Get(DP.PI_Title).GetOption(binfile, binfile);
            optvalue.InnerText = r.GetText();
            return optvalue;
        } //GetTitleXml

        private XmlElement GetSubTitleXml(XmlDocument xml, IBinFileWarp binfile)
        {
            XmlElement optvalue = xml.CreateElement("sub_title");
            IResult r = _opget.Get(DP.PI_SubTitle).GetOption(binfile, binfile);
            optvalue.InnerText = r.GetText();
            return optvalue;
        } //GetSubTitleXml

        private XmlElement GetProject(XmlDocument xml, IBinFileWarp binfile)
        {
            var options = new OptionTable("", "info", "info");
            IList<IOptionField> list = GetOptions();
            // The order counter restarts on each call, so every document's rows are numbered from
            // 1.
            _index = 0;
            foreach (IOptionField op in list)
            {
                FillTable(binfile, op, options);
            }

            return options.GetElement(xml);
        }

        /// <summary>
        /// 表示項目順
        /// </summary>
        /// <returns></returns>
        protected abstract IList<IOptionField> GetOptions();

        /// <summary>
        /// An option with an empty name becomes a spacer row. Any other field is told its order
        /// (counter + 1) before it is evaluated. A null result or empty text drops the row without
        /// advancing the counter, so the next shown row reuses that number: fields A, empty-text B
        /// and C get orders 1, 2, 2, and only A and C are shown, as 1 and 2. Spacers never advance
        /// the counter either.
        /// </summary>
        private void FillTable(IBinFileWarp binfile, IOptionField op, OptionTable table)
        {
            if (string.IsNullOrEmpty(op.GetName()))
            {
                table.AddSpace();
                return;
            }

            op.SetOrder(_index + 1);
            IResult rt = op.GetOption(binfile, binfile);

            if (rt == null)
            {
                return;
            }

            string name = op.GetName();
            string id = op.GetId();
            string tx = rt.GetText();
            string raw = rt.GetRawText();

            if (string.IsNullOrEmpty(tx))
            {
                return;
            }

            _index++;
            var oti = new OptionTableItem(name, id, tx, raw);
            oti.Style = op.GetStyle();
            table.AddOption(oti);
        }
    }

}
