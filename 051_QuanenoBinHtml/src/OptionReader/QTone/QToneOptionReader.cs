/*
 * When the IC defines a Q-Tone option set, fills an "Options" table from those fields against the
 * bin file and appends it to the function node. With no option set, nothing is added.
 */
namespace Quaneno.Bin.Html.OptionReader.QTone
{
    using System.Collections.Generic;
    using System.Xml;
    using Quaneno.Bin.Html.Util;
    using Quaneno.Bin.Html.Xmls;
    using Quaneno.Bin.Html.XmlLoader;

    internal class QToneOptionReader : AbstractFuncXmlModifier
    {
        private readonly IcOption _icOption;
        private readonly IOptionGetter _optionGetter;

        public QToneOptionReader(IcOption icOption, IOptionGetter optionGetter)
        {
            _icOption = icOption;
            _optionGetter = optionGetter;
        }

        protected override void ModifyFuncXml(XmlNode funcXml, IBinFileWrap binfile)
        {
            if (_icOption.QToneOption == null)
            {
                return;
            }

            XmlDocument xml = funcXml.OwnerDocument;

            OptionTable table = new OptionTable("**Options:", "option");
            IList<IOptionField> options = _optionGetter.Get(_icOption.QToneOption);
            // Row creation, including how null results are handled, is left to
            // OptionTableUtil.Fill.
            OptionTableUtil.Fill(table, binfile, options);

            XmlElement node = table.GetElement(xml);

            funcXml.AppendChild(node);
        }
    }
}
