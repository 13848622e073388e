/*
 * Adds a "**2nd Mode Input:" option table with id "mode2" to a function node. The table is filled
 * once, against the whole binary, from the IC's Mode2Option fields. When that set is null, the
 * node is left unchanged.
 */
namespace Quaneno.Bin.Html.Core.OptionReader.QSpeech
{
    using Quaneno.Bin.Html.Core.Util;
    using Quaneno.Bin.Html.Core.Xmls;
    using System.Xml;
    using XmlLoader;

    internal class QSpeechMode2Reader : AbstractFuncXmlModifier
    {
        private readonly IcOption _icOption;
        private readonly IOptionGetter _optionGetter;

        public QSpeechMode2Reader(IcOption icOption, IOptionGetter optionGetter)
        {
            _icOption = icOption;
            _optionGetter = optionGetter;
        }

        protected override void ModifyFuncXml(XmlNode funcXml, IBinFileWarp binfile)
        {
            if (_icOption.Mode2Option != null)
            {
                // The table is built from funcXml's owning document, so it can be appended to
                // funcXml.
                var mode2 = CreateMode2Xml(funcXml.OwnerDocument, binfile);
                funcXml.AppendChild(mode2);
            }
        }

        private XmlElement CreateMode2Xml(XmlDocument xml, IBinFileWarp binfile)
        {
            var options = _optionGetter.Get(_icOption.Mode2Option);
            var optionTable = new OptionTable("**2nd Mode Input:", "mode2");

            OptionTableUtil.Fill(optionTable, binfile, options);
            return optionTable.GetElement(xml);
        }
    }
}
