/*
 * Appends a "2nd Mode Input" option table to the function node when the IC defines a mode-2 option
 * set; otherwise the node is left untouched. Unlike the Micron variant, it does not loop over
 * pins: OptionTableUtil.Fill evaluates the option list against the bin file as a whole.
 */
namespace Quaneno.Bin.Html.OptionReader.QSpeech
{
    using System.Collections.Generic;
    using System.Xml;
    using Quaneno.Bin.Html.Util;
    using Quaneno.Bin.Html.Xmls;
    using Quaneno.Bin.Html.XmlLoader;

    internal class QSpeechMode2Reader : AbstractFuncXmlModifier
    {
        private readonly IcOption _icOption;
        private readonly IOptionGetter _optionGetter;

        public QSpeechMode2Reader(IcOption icOption, IOptionGetter optionGetter)
        {
            _icOption = icOption;
            _optionGetter = optionGetter;
        }

        protected override void ModifyFuncXml(XmlNode funcXml, IBinFileWrap binfile)
        {
            if (_icOption.Mode2Option != null)
            {
                XmlNode mode2 = CreateMode2Xml(funcXml.OwnerDocument, binfile);
                funcXml.AppendChild(mode2);
            }
        }

        private XmlElement CreateMode2Xml(XmlDocument xml, IBinFileWrap binfile)
        {
            IList<IOptionField> options = _optionGetter.Get(_icOption.Mode2Option);
            var table = new OptionTable("**2nd Mode Input:", "mode2");
            OptionTableUtil.Fill(table, binfile, options);

            return table.GetElement(xml);
        }
    }
}
