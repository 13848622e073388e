/*
 * Placeholder bin file built with a null binary and path; it reports N/A for the recommended OTP,
 * no recommended IC, no trim support and the Unknown OTP id.
 */
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Core;

namespace Quaneno.QWriter.Core
{
    public class UnknownBinFile : absBinFile
    {
        public UnknownBinFile() : base(null, null)
        {
        }

        public override string RecommendedFDB => this.BaseRecommendedFDB;

        public override string RecommendedOTP => this.BaseRecommendedOTP;

        public override string BaseRecommendedOTP => "N/A";

        public override bool HasRecommendedIC => false;

        public override bool SupportTrimSetting => false;

        public override OtpId UnknownDefaultOtpId => OtpId.Unknown;
    }
}
