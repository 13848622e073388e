/*
 * Reuses the section building in SpiResourceReader for the LED strip section. It supplies its own
 * option list, bin file section, and table title and name.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Xmls;
using Quaneno.Bin.Html.XmlLoader;
using System.Collections.Generic;

namespace Quaneno.Bin.Html.OptionReader.Spi
{
    internal class SpiResourceLedStringReader : SpiResourceReader
    {
        /// <summary>
        /// This class keeps its own copy of the option set because the base class fields are
        /// private, and GetDPList reads it here.
        /// </summary>
        readonly IcOption _icOption;
        readonly IOptionGetter _opget;
        public SpiResourceLedStringReader(IcOption   icOption, IOptionGetter opget) : base(icOption, opget)
        {
            _icOption = icOption;
            _opget = opget;

        }

        protected override List<DP> GetDPList()
        {
            return _icOption.SpiResourceLedOption;
        }

        protected override IList<ISectionItem> GetModel(IBinFileWrap binfile)
        {
            return binfile.GetSpiResourceLedStringSection();
        }

        protected override SectionTable CreateXmlSectionTable()
        {
            return new SectionTable("**LED Strip Section:", "resource_ledstring_section");
        }
    }
}
