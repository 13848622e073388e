using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Bin.Utils;
using Quaneno.Core;
using Quaneno.USBClassLibrary;
using Quaneno.Util;
using System;
using System.Linq;
using System.Text;

namespace Quaneno.QWriter.Core
{
    /// <summary>
    /// NY4BinFile
    /// </summary>
    internal class NY4BinFile : absBinFile
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NY4BinFile" /> class.
        /// </summary>
        /// <param name="binFile">The bin file.</param>
        public NY4BinFile(IBinFile binFile, string filePath) : base(binFile, filePath)
        {
        }
        /// <summary>
        /// Recomandes the fdb.
        /// </summary>
        public override string RecommendedFDB
        {
            get
            {
                // This family sizes flash from the data EV buffer, not the main one.
                BinBufferResult evRequest = BinFile.GetEvBuffer(EvId.EvData, new WriterConfigData(BinFile));
                if (evRequest.Ok)
                {
                    long evSize = evRequest.Buffer.Length;
                    // Smallest of 2, 4 or 8 megabits holding the buffer; anything over 1048576
                    // bytes yields 0 and so "N/A".
                    var result = new[] { 2, 4, 8 }.Select(flashSizeM => new { flashSizeM, flashSizeByte = flashSizeM * 1024 * 1024 / 8 })
                        .Where(e => evSize <= e.flashSizeByte)
                        .Select(e => e.flashSizeM).FirstOrDefault();
                    if (result > 0)
                    {
                        return $"{BaseRecommendedFDB}-{result:00}";
                    }
                }
                return "N/A";
            }
        }
        /// <summary>
        /// Recomandes the otp.
        /// </summary>
        public override string RecommendedOTP => RecommandIcText();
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
        /// Always true here, even when the recommended OTP resolves to unknown and the text reads
        /// "N/A".
        /// </summary>
        public override bool HasRecommendedIC => true;
        /// <summary>
        /// Supports the trim setting.
        /// </summary>
        /// <value>if set to <c>true</c> [support trim setting].</value>
        public override bool SupportTrimSetting => true;

        /// <summary>
        /// Supports the otp list.
        /// </summary>
        /// <value>The support otp list.</value>
        public override OtpId[] SupportOtpList => new OtpId[]
        {
            OtpId.NY4AU001C,
            OtpId.NY4AU002C,
            OtpId.NY4AU003C,
            OtpId.NY4AU005C,
            OtpId.NY4P002C,
            OtpId.NY4P003C,
            OtpId.NY4P004C,
            OtpId.NY4P005C,
            OtpId.NY4P006C,
            OtpId.NY4P014C,
            OtpId.NY4P015C,
            OtpId.NY4P016C,
            OtpId.NY4P017C,
            OtpId.NY4P018C,
            OtpId.NY4P024C,
            OtpId.NY4P025C,
            OtpId.NY4P026C,
            OtpId.NY4P027C,
            OtpId.NY4P028C,
            OtpId.NY4P029C,
        };
        /// <summary>
        /// Uknowns the default otp identifier.
        /// </summary>
        /// <value>The uknown default otp identifier.</value>
        public override OtpId UnknownDefaultOtpId => OtpId.NY4P005C;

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

        public override Tuple<bool, FdbPreviewResult> FdbWarningMessage(Ev ev, DateTime remindDate)
        {
            // check whether need to download warn message
            var result = BinFileUtility.DownloadNY4EVWarning(BinFile);
            // Each downloaded option warning is listed, then a line naming the NY4PxxxC series and
            // the base FDB.
            if (result.Item1)
            {
                StringBuilder sb = new StringBuilder();
                foreach (var item in result.Item2)
                {
                    sb.AppendLine(string.Format(MessageTable.OptionWarning, item.Key, item.Value));
                }
                sb.AppendLine(string.Format(MessageTable.FdbWarning, "NY4PxxxC", BaseRecommendedFDB));
                return new Tuple<bool, FdbPreviewResult>(true, new FdbPreviewResult(PreviewResultType.Warning, sb.ToString(), ev, ""));
            }
            // Without a warning the preview is Ok with an empty message.
            return new Tuple<bool, FdbPreviewResult>(false, new FdbPreviewResult(PreviewResultType.Ok, string.Empty, ev, ""));
        }

    }
}
