using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.USBClassLibrary;
using Quaneno.Util;
using System;
using System.Linq;

namespace Quaneno.QWriter.Core
{
    /// <summary>
    /// NY3WBinFile
    /// </summary>
    internal class NY3WBinFile : absBinFile
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NY3WBinFile" /> class.
        /// </summary>
        /// <param name="binFile">The bin file.</param>
        public NY3WBinFile(IBinFile binFile, string filePath) : base(binFile, filePath)
        {
        }

        public override string RecommendedFDB
        {
            get
            {
                // Same sizing rule as the other families: smallest of 2, 4 or 8 megabits that fits
                // the main EV buffer, else "N/A".
                BinBufferResult evRequest = BinFile.GetEvBuffer(EvId.EvMain, new WriterConfigData(BinFile));
                if (evRequest.Ok)
                {
                    long evSize = evRequest.Buffer.Length;
                    // 4 megabits is 524288 bytes, so a 600000 byte buffer gives "-08".
                    var result = new[] { 2, 4, 8 }.Select(flashSizeM => new { flashSizeM, flashSizeByte = flashSizeM * 1024 * 1024 / 8 })
                        .Where(e => evSize <= e.flashSizeByte)
                        .Select(e => e.flashSizeM).FirstOrDefault();
                    if (result > 0)
                    {
                        // Two-digit padding turns 2 into "-02".
                        return $"{BaseRecommendedFDB}-{result:00}";
                    }
                }
                return "N/A";
            }
        }
        /// <summary>
        /// Recomandes the otp.
        /// </summary>
        public override string RecommendedOTP => BaseRecommendedOTP;
        /// <summary>
        /// Gets the recommand text.
        /// </summary>
        /// <value>The recommand text.</value>
        public override string BaseRecommendedOTP
        {
            get
            {
                OtpId otpId = BinFileManager.RecommendedOtp(BinFile);
                if (otpId != OtpId.Unknown)
                {
                    return otpId.GetDescription();
                }
                return "N/A";
            }
        }

        public override bool HasRecommendedIC
        {
            get
            {
                // Unlike families that always claim a recommendation, this one reports one only
                // when an OTP is actually recommended.
                return BinFileManager.RecommendedOtp(BinFile) != OtpId.Unknown;
            }
        }
        /// <summary>
        /// Supports the trim setting.
        /// </summary>
        /// <value>if set to <c>true</c> [support trim setting].</value>
        public override bool SupportTrimSetting => true;

        /// <summary>
        /// Supports the otp list.
        /// </summary>
        /// <value>The support otp list.</value>
        public override OtpId[] SupportOtpList
        {
            get
            {
                // The list is fixed and not filtered by chip series.
                return new OtpId[]
                {
                    OtpId.NY3W_T025C,
                    OtpId.NY3W_T024C,
                    OtpId.NY3W_T032C,
                    OtpId.NY3W_T031C,
                    OtpId.NY3W_T034C
                };
            }
        }
        /// <summary>
        /// Uknowns the default otp identifier.
        /// </summary>
        /// <value>The uknown default otp identifier.</value>
        public override OtpId UnknownDefaultOtpId => OtpId.NY3W_T031C;

        /// <summary>
        /// Determines whether this instance is select multi otp.
        /// </summary>
        public override bool IsSelectMultiOtp => true;
        /// <summary>
        /// Uses the otp configuration file.
        /// </summary>
        /// <param name="otp">The otp.</param>
        public override bool UseOtpConfigFile(Otp otp)
        {
            return false;
        }
    }
}
