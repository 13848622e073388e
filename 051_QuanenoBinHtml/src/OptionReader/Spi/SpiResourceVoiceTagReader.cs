/*
 * Overrides SpiResourceReader hooks for the voice-tag section, giving its table heading and key
 * and taking its items from a wrapped bin file.
 */
using System.Collections.Generic;
using Quaneno.Bin.Html.Xmls;
using Quaneno.Bin.Html.XmlLoader;

namespace Quaneno.Bin.Html.OptionReader.Spi
{
    internal class SpiResourceVoiceTagReader : SpiResourceReader
    {
        private readonly IcOption _icOption;
        private readonly IOptionGetter _opget;

        public SpiResourceVoiceTagReader(IcOption icOption, IOptionGetter opget) : base(icOption, opget)
        {
            _icOption = icOption;
            _opget = opget;
        }

        protected override SectionTable CreateXmlSectionTable()
        {
            return new SectionTable("**VoiceTag Section:", "resource_voicetag_section");
        }

        protected override List<DP> GetDPList()
        {
            return _icOption.SpiResourceRecordOption;
        }

        protected override IList<ISectionItem> GetModel(IBinFileWrap binfile)
        {
            // Items are read from the binfile argument on each call, so one reader instance can
            // serve any wrapped file.
            return binfile.GetSpiResourceVoiceTagSection();
        }
    }
}
