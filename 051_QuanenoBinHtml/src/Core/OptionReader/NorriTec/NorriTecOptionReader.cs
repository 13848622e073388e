/*
 * Adds an option table titled "**Options:" with id "option" to a function node. The table is
 * filled from the option fields that the getter returns for the IC's NorriTec option set. When
 * that set is null, nothing is added.
 */
namespace Quaneno.Bin.Html.Core.OptionReader.NorriTec
{
    using Quaneno.Bin.Html.Core.Util;
    using Quaneno.Bin.Html.Core.Xmls;
    using System.Xml;
    using XmlLoader;

    internal class NorriTecOptionReader : AbstractFuncXmlModifier
    {
        private readonly IcOption _icOption;
        private readonly IOptionGetter _optionGetter;

        public NorriTecOptionReader(IcOption icOption, IOptionGetter optionGetter)
        {
            _icOption = icOption;
            _optionGetter = optionGetter;
        }

        protected override void ModifyFuncXml(XmlNode funcXml, IBinFileWarp binfile)
        {
            if (_icOption.NorriTecOption == null)
            {
                return;
            }

            // New elements must be created by the document that owns funcXml, or AppendChild would
            // throw.
            var xml = funcXml.OwnerDocument;

            var optionTable = new OptionTable("**Options:", "option");
            var options = _optionGetter.Get(_icOption.NorriTecOption);

            OptionTableUtil.Fill(optionTable, binfile, options);

            var optionXml = optionTable.GetElement(xml);

            funcXml.AppendChild(optionXml);
        }
    }
}
