/*
 * Reuses the section building in SpiResourceReader for the CVR section. It supplies its own option
 * list, bin file section, and table title and name.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Xmls;
using Quaneno.Bin.Html.XmlLoader;
using System.Collections.Generic;

namespace Quaneno.Bin.Html.OptionReader.Spi
{
    internal class SpiResourceCvrReader : SpiResourceReader
    {
        /// <summary>
        /// This class keeps its own copy because the base class fields are private, and the
        /// GetDPList override reads this copy.
        /// </summary>
        readonly IcOption _icOption;
        readonly IOptionGetter _opget;
        public SpiResourceCvrReader(IcOption icOption, IOptionGetter opget) : base(icOption, opget)
        {
            _icOption = icOption;
            _opget = opget;

        }

        protected override List<DP> GetDPList()
        {
            return _icOption.SpiResourceCvrOption;
        }

        protected override IList<ISectionItem> GetModel(IBinFileWrap binfile)
        {
            return binfile.GetSpiResourceCvrSection();
        }

        protected override SectionTable CreateXmlSectionTable()
        {
            return new SectionTable("**CVR Section:", "resource_vr_section");
        }
    }
}
