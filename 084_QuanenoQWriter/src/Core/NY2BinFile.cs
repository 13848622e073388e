/*
 * Describes an NY2 bin file with a "-02" FDB suffix, a fixed OTP name, and no OTP config file.
 */
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Bin.Utils;
using Quaneno.Core;

namespace Quaneno.QWriter.Core
{
	class NY2BinFile : absBinFile
	{
		public NY2BinFile(IBinFile binFile, string filePath) : base(binFile, filePath)
		{
		}

		public override string RecommendedFDB => BaseRecommendedFDB + "-02";

		public override string RecommendedOTP => BaseRecommendedOTP;

		/// <summary>
		/// Any recommended OTP is reported as NX1TMz2xV0's enum name; Unknown gives "N/A".
		/// </summary>
		public override string BaseRecommendedOTP => BinFileManager.RecommendedOtp(BinFile) == OtpId.Unknown ? "N/A" : OtpId.NX1TMz2xV0.ToString();

		/// <summary>
		/// Recommended IC presence is judged by the mask ROM lookup, whose -1 means none.
		/// </summary>
		public override bool HasRecommendedIC => (int)BinFileManager.RecommendedMask(BinFile) != -1;

		public override bool SupportTrimSetting => true;

		public override OtpId UnknownDefaultOtpId => OtpId.NX1TMz2xV0;

        public override bool UseOtpConfigFile(Otp otp)
        {
            return false;
        }
    }
}
