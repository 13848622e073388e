/*
 * Supplies the SPI document subtitle. Only an SPI sound check list gets a recommended-IC line;
 * other document types get an empty subtitle.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.OptionFields;
using Quaneno.Bin.Html.Service;
using Quaneno.Core;


namespace Quaneno.Bin.Html.OptionFields.Spi
{
    class SpiDocSubTitleField : ProjectOption.DocSubTitleField
    {
        private readonly ConfigData _config;

        public SpiDocSubTitleField(ConfigData config) : base(config)
        {
            _config = config;
        }

        protected override string GetText(ConfigData config, IBinFileWrap binfile)
        {
            // The decision uses the config stored at construction, not the config argument.
            if (_config.DocType == DocType.SpiSoundCheckList)
            {
                return GetRecommendedOtp(binfile);
            }
            else
            {
                return string.Empty;
            }
        }

        private static string GetRecommendedOtp(IBinFileWrap binfile)
        {
            var otpId = BinFileManager.RecommendedOtp(binfile.BinFile);
            // When BinFileManager finds no recommended OTP, the text says so. Otherwise the OTP
            // id's message text follows "Recommended IC: ".
            if (otpId == OtpId.Unknown)
            {
                return "No Recommended IC";
            }
            else
            {
                var recommendOtp = MessageFactory.GetText(otpId);
                return string.Format("Recommended IC: {0}", recommendOtp);
            }
        }
    }
}
