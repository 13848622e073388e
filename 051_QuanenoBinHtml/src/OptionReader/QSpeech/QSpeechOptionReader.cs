/*
 * When the IC defines a Q-Speech option set, fills an "Options" table from those fields against
 * the bin file and appends it to the function node. With no option set, nothing is added.
 */
namespace Quaneno.Bin.Html.OptionReader.QSpeech
{
    using System.Collections.Generic;
    using System.Xml;
    using Quaneno.Bin.Html.Util;
    using Quaneno.Bin.Html.Xmls;
    using Quaneno.Bin.Html.XmlLoader;

    internal class QSpeechOptionReader : AbstractFuncXmlModifier
    {
        private readonly IcOption _icOption;
        private readonly IOptionGetter _optionGetter;

        public QSpeechOptionReader(IcOption icOption, IOptionGetter optionGetter)
        {
            _icOption = icOption;
            _optionGetter = optionGetter;
        }

        protected override void ModifyFuncXml(XmlNode funcXml, IBinFileWrap binfile)
        {
            if (_icOption.QSpeechOption == null)
            {
                return;
            }

            XmlDocument xml = funcXml.OwnerDocument;

            OptionTable table = new OptionTable("**Options:", "option");
            IList<IOptionField> options = _optionGetter.Get(_icOption.QSpeechOption);
            // All row building, including null results and ordering, is delegated to
            // OptionTableUtil.Fill.
            OptionTableUtil.Fill(table, binfile, options);

            XmlElement node = table.GetElement(xml);

            funcXml.AppendChild(node);       
        }
    }
}
