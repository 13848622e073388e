/*
 * Overrides three hooks of SpiResourceReader so it handles the record section: a table heading and
 * key, the option list taken from IcOption, and the section items read from a wrapped bin file.
 */
using System.Collections.Generic;
using Quaneno.Bin.Html.Xmls;
using Quaneno.Bin.Html.XmlLoader;

namespace Quaneno.Bin.Html.OptionReader.Spi
{
    internal class SpiResourceRecordReader : SpiResourceReader
    {
        private readonly IcOption _icOption;
        private readonly IOptionGetter _opget;

        public SpiResourceRecordReader(IcOption icOption, IOptionGetter opget) : base(icOption, opget)
        {
            _icOption = icOption;
            _opget = opget;
        }

        protected override SectionTable CreateXmlSectionTable()
        {
            return new SectionTable("**Record Section:", "resource_record_section");
        }

        protected override List<DP> GetDPList()
        {
            return _icOption.SpiResourceRecordOption;
        }

        protected override IList<ISectionItem> GetModel(IBinFileWrap binfile)
        {
            // Items come from the bin file passed in on each call, not from stored state.
            return binfile.GetSpiResourceRecordSection();
        }
    }
}
