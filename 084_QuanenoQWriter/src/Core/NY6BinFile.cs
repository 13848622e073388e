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
    /// NY6BinFile
    /// </summary>
    internal class NY6BinFile : absBinFile
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NY6BinFile" /> class.
        /// </summary>
        /// <param name="binFile">The bin file.</param>
        public NY6BinFile(IBinFile binFile, string filePath) : base(binFile, filePath)
        {
        }
        /// <summary>
        /// Recomandes the fdb.
        /// </summary>
        public override string RecommendedFDB
        {
            get
            {
                // This family sizes flash from the NPU EV buffer.
                BinBufferResult evRequest = BinFile.GetEvBuffer(EvId.EvNpuBin, new WriterConfigData(BinFile));

                if (evRequest.Ok)
                {
                    long evSize = evRequest.Buffer.Length;
                    // Choices are 4, 8, 16 or 32 megabits; 32 is 4194304 bytes, and anything
                    // larger yields "N/A".
                    var result = new[] { 4, 8, 16, 32 }
                        .Select(flashSizeM => new { flashSizeM, flashSizeByte = flashSizeM * 1024 * 1024 / 8 })
                        .Where(e => evSize <= e.flashSizeByte)
                        .Select(e => e.flashSizeM).FirstOrDefault();
                    if (result > 0)
                    {
                        // Two-digit padding turns 4 into "-04".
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

        /// <summary>
        /// Always true, even when the base text reads "N/A".
        /// </summary>
        public override bool HasRecommendedIC => true;

        /// <summary>
        /// Supports the trim setting.
        /// </summary>
        /// <value>if set to <c>true</c> [support trim setting].</value>
        public override bool SupportTrimSetting => true;

        /// <summary>
        /// This family allows packing SPI flash into the bin.
        /// </summary>
        protected override bool SupportSpiFlashPackBin => true;
        /// <summary>
        /// Supports the otp list.
        /// </summary>
        /// <value>The support otp list.</value>
        public override OtpId[] SupportOtpList => new OtpId[]
        {
            OtpId.NY6P005C,
            OtpId.NY6P010C,
            OtpId.NY6P006C,
            OtpId.NY6P011C,
            OtpId.NY6P002C,
            OtpId.NY6P007C
        };
        /// <summary>
        /// Uknowns the default otp identifier.
        /// </summary>
        /// <value>The uknown default otp identifier.</value>
        public override OtpId UnknownDefaultOtpId => OtpId.NY6P002C;

        /// <summary>
        /// Determines whether this instance is select multi otp.
        /// </summary>
        public override bool IsSelectMultiOtp => true;
    }
}
