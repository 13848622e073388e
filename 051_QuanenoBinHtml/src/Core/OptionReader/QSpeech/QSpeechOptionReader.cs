/*
 * Appends an "**Options:" table with id "option" to a function node, filled from the fields the
 * getter returns for the IC's QSpeechOption set; a null set adds nothing.
 */
namespace Quaneno.Bin.Html.Core.OptionReader.QSpeech
{
    using Quaneno.Bin.Html.Core.Util;
    using Quaneno.Bin.Html.Core.Xmls;
    using System.Xml;
    using XmlLoader;

    internal class QSpeechOptionReader : AbstractFuncXmlModifier
    {
        private readonly IcOption _icOption;
        private readonly IOptionGetter _optionGetter;

        public QSpeechOptionReader(IcOption icOption, IOptionGetter optionGetter)
        {
            _icOption = icOption;
            _optionGetter = optionGetter;
        }

        protected override void ModifyFuncXml(XmlNode funcXml, IBinFileWarp binfile)
        {
            if (_icOption.QSpeechOption == null)
            {
                return;
            }

            // Elements must be created by the document that owns funcXml before they can be
            // appended to it.
            var xml = funcXml.OwnerDocument;

            var optionTable = new OptionTable("**Options:", "option");
            var options = _optionGetter.Get(_icOption.QSpeechOption);

            OptionTableUtil.Fill(optionTable, binfile, options);

            var optionXml = optionTable.GetElement(xml);

            funcXml.AppendChild(optionXml);
        }
    }
}
