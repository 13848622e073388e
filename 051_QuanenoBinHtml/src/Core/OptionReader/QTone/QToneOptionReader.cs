/*
 * Adds the chip's option table to a function node that the AbstractFuncXmlModifier base supplies.
 * OptionTableUtil.Fill reads the configured QTone option fields from the bin file, and the
 * resulting element becomes a child of that node.
 */
using System.Xml;
using Quaneno.Bin.Html.Core.Util;
using Quaneno.Bin.Html.Core.Xmls;

namespace Quaneno.Bin.Html.Core.OptionReader.QTone
{
    class QToneOptionReader : AbstractFuncXmlModifier
    {
        private readonly XmlLoader.IcOption _icOption;
        private readonly IOptionGetter _optionGetter;

        public QToneOptionReader(XmlLoader.IcOption icOption, IOptionGetter optionGetter)
        {
            _icOption = icOption;
            _optionGetter = optionGetter;
        }

        protected override void ModifyFuncXml(XmlNode funcXml, IBinFileWarp binfile)
        {
            // Without QTone option fields nothing is appended, and the function node stays as the
            // base built it.
            if (_icOption.QToneOption == null)
                return;
            // New elements must be created by the document that owns funcXml before they can be
            // appended to it.
            var xml = funcXml.OwnerDocument;

            var optionTable = new OptionTable("**Options:", "option");
            var opset = _optionGetter.Get(_icOption.QToneOption);
            OptionTableUtil.Fill(optionTable, binfile, opset);
            var funcs = optionTable.GetElement(xml);
            funcXml.AppendChild(funcs);
        }
    }
}
