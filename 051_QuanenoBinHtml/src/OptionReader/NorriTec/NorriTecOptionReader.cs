/*
 * When the IC has a NorriTec option, appends an "**Options:" table to the function node it is
 * given. The fields come from the option getter, and OptionTableUtil fills their values from the
 * bin file.
 */
using System.Collections.Generic;
using System.Xml;
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.Util;
using Quaneno.Bin.Html.XmlLoader;
using Quaneno.Bin.Html.Xmls;

namespace Quaneno.Bin.Html.OptionReader.NorriTec
{
    internal class NorriTecOptionReader : AbstractFuncXmlModifier
    {
        private readonly IcOption _icOption;
        private readonly IOptionGetter _optionGetter;

        public NorriTecOptionReader(IcOption icOption, IOptionGetter optionGetter)
        {
            _icOption = icOption;
            _optionGetter = optionGetter;
        }

        protected override void ModifyFuncXml(XmlNode funcXml, IBinFileWrap binfile)
        {
            // Without this option the function node is left unchanged.
            if (_icOption.NorriTecOption == null) return;

            // Elements must be created by the document that owns the node they are appended to.
            XmlDocument xml = funcXml.OwnerDocument;
            OptionTable table = new OptionTable("**Options:", "option");

            IList<IOptionField> options = _optionGetter.Get(_icOption.NorriTecOption);
            OptionTableUtil.Fill(table, binfile, options);

            XmlElement funcNote = table.GetElement(xml);
            // The table goes last, after any children the node already has.
            funcXml.AppendChild(funcNote);
        }
    }
}
