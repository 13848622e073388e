/*
 * Produces the document subtitle that names a recommended IC. A mask build recommends an OTP part
 * and an OTP build recommends a mask part. Any other build type is decided by whether the chip is
 * a mask chip. A QWriter export suppresses the subtitle entirely.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Bin.Html.ProjectOption;

namespace Quaneno.Bin.Html.OptionFields.Ny3
{
    class Ny3DocSubTitleField : DocSubTitleField
    {
        /// <summary>
        /// The constructor's config, stored so that the build type comes from it and not from the
        /// GetText argument.
        /// </summary>
        private readonly ConfigData _config;

        public Ny3DocSubTitleField(ConfigData config) : base(config)
        {
            _config = config;
        }

        protected override string GetText(ConfigData config, IBinFileWrap binfile)
        {
            // The empty subtitle is returned before any recommendation lookup is made.
            if (config.NYCoderSetting != null && config.NYCoderSetting.QWriterExport)
                return "";

            // The switch reads the stored config, while the export check above reads the config
            // argument.
            switch (_config.BuildType)
            {
                case BuildType.Mask:
                    return GetRecommendedOtp(binfile);
                case BuildType.Otp:
                    return GetRecommendedMask(binfile);
                default:
                    // For other build types, a mask chip gets an OTP recommendation and an OTP
                    // chip gets a mask recommendation.
                    if (binfile.GetChip().IsMaskChip)
                        return GetRecommendedOtp(binfile);

                    return GetRecommendedMask(binfile);
            }
        }

        private static string GetRecommendedMask(IBinFileWrap binfile)
        {
            var recommendedModel = BinFileManager.RecommendedMask(binfile.BinFile);
            // An Unknown result gives a fixed "No Recommended IC" text instead of a model name.
            if (recommendedModel == MaskRomId.Unknown)
                return "No Recommended IC";
            return $"Recommended IC: {MessageFactory.GetText(recommendedModel)}";
        }

        private static string GetRecommendedOtp(IBinFileWrap binfile)
        {
            var recommendedModel = BinFileManager.RecommendedOtp(binfile.BinFile);
            // Same Unknown handling as the mask lookup. Otherwise the model's display text comes
            // from MessageFactory.
            if (recommendedModel == OtpId.Unknown)
                return "No Recommended IC";
            var otpId = recommendedModel;
            return $"Recommended IC: {MessageFactory.GetText(otpId)}";
        }
    }
}
