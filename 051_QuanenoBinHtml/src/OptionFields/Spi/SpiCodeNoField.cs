/*
 * Builds a fixed label "SPI-<CodeNumber>a" from the configured coder setting, so code number 12
 * gives "SPI-12a". Target and bin file are ignored, and the value is 0.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.OptionFields.Spi
{
    class SpiCodeNoField : AbstractOptionField
    {

        private readonly ConfigData _config;

        public SpiCodeNoField(ConfigData config)
        {
            _config = config;
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            string fixedtxt = "SPI";
            string pcmaddresstype = "a";
            return new GeneralResult(string.Format("{0}-{1}{2}", fixedtxt, _config.NYCoderSetting.CodeNumber, pcmaddresstype), 0);
        }
    }
}
