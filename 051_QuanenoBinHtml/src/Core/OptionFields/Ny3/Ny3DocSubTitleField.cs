/*
 * Builds the document subtitle naming a recommended IC from the bin file. The build type picks the
 * counterpart kind: mask builds name the recommended OTP part, and OTP builds name the recommended
 * mask part. Any other build type falls back on whether the chip itself is a mask chip. The text
 * is "Recommended IC: " plus the message text for the id, or "No Recommended IC" when the lookup
 * returns Invalid.
 */
namespace Quaneno.Bin.Html.Core.OptionFields.Ny3
{
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Html.Core.ProjectOption;
    using Quaneno.Core;

    internal class Ny3DocSubTitleField : DocSubTitleField
    {
        private readonly IConfigImp _config;

        public Ny3DocSubTitleField(IConfigImp config)
            : base(config)
        {
            this._config = config;
        }

        /// <summary>
        /// The build-type branches read the config stored at construction, not the config argument.
        /// </summary>
        protected override string GetText(IConfigImp config, IBinFileWarp binfile)
        {
            if (this._config.BuildType == BuildType.Mask)
                return GetRecommendedOtp(binfile);

            if (this._config.BuildType == BuildType.Otp)
                return GetRecommendedMask(binfile);

            if (binfile.GetChip().IsMaskChip)
                return GetRecommendedOtp(binfile);

            return GetRecommendedMask(binfile);
        }

        private static string GetRecommendedMask(IBinFileWarp binfile)
        {
            var maskId = BinFileManager.RecommendedMask(binfile.BinFile);
            if (maskId == MaskRomId.Invalid)
                return "No Recommended IC";

            return string.Format("Recommended IC: {0}", MessageFactory.GetText(maskId));
        }

        private static string GetRecommendedOtp(IBinFileWarp binfile)
        {
            var otpId = BinFileManager.RecommendedOtp(binfile.BinFile);
            if (otpId == OtpId.Invalid)
                return "No Recommended IC";

            return string.Format("Recommended IC: {0}", MessageFactory.GetText(otpId));
        }
    }
}
