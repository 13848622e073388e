/*
 * Describes an NY3L bin file that recommends no OTP, has no trim setting, and never uses an OTP
 * config file.
 */
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Core;

namespace Quaneno.QWriter.Core
{
	class NY3LBinFile : absBinFile
	{
		public NY3LBinFile(IBinFile binFile, string filePath) : base(binFile, filePath)
		{
		}

		public override string RecommendedFDB => BaseRecommendedFDB;

		public override string RecommendedOTP => BaseRecommendedOTP;

		public override string BaseRecommendedOTP => "N/A";

		/// <summary>
		/// A recommended IC exists only when the mask lookup is not -1.
		/// </summary>
		public override bool HasRecommendedIC => (int)BinFileManager.RecommendedMask(BinFile) != -1;
		
		public override bool SupportTrimSetting => false;

		public override OtpId UnknownDefaultOtpId => OtpId.Unknown;

        public override bool UseOtpConfigFile(Otp otp)
        {
            return false;
        }
    }
}
