/*
 * Builds a "function" element holding one "**Options:" table and appends it to the document's
 * first child. The table is filled from the fields the getter returns for the IC's MicronOption
 * set. The whole step is skipped when MicronPinOption is null.
 */
namespace Quaneno.Bin.Html.Core.OptionReader.Nyasm
{
    using Quaneno.Bin.Html.Core.Util;
    using Quaneno.Bin.Html.Core.Xmls;
    using System.Xml;
    using XmlLoader;

    internal class MicronOptionReader : IXmlModifier
    {
        private readonly IcOption _icOption;
        private readonly IOptionGetter _opget;

        public MicronOptionReader(IcOption icOption, IOptionGetter opget)
        {
            _icOption = icOption;
            _opget = opget;
        }

        #region Public Methods and Operators

        public void ModifyXml(XmlDocument xml, IBinFileWarp binfile)
        {
            if (_icOption.MicronPinOption != null)
            {
                var funcXml = GetFunctionXml(xml, binfile);
                xml.FirstChild.AppendChild(funcXml);
            }
        }

        #endregion

        #region Methods

        private XmlElement GetFunctionXml(XmlDocument xml, IBinFileWarp binfile)
        {
            var optionTable = new OptionTable("**Options:", "option");
            var options = _opget.Get(_icOption.MicronOption);

            OptionTableUtil.Fill(optionTable, binfile, options);

            // The function element is created after the table is filled. The table's element comes
            // from the same document, so it can be appended here.
            var funcXml = xml.CreateElement("function");

            var optionXml = optionTable.GetElement(xml);
            funcXml.AppendChild(optionXml);

            return funcXml;
        }

        #endregion
    }
}
