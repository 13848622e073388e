/*
 * Describes the NY4Plus bin type to the writer. It fixes the OTP choices to three ids, with E812L
 * as both the recommended and the default id, enables trim settings and multi-OTP selection, and
 * suppresses OTP warnings. The one computed property, RecommendedFDB, reads an EV buffer from the
 * bin and picks the smallest flash size whose byte capacity holds it.
 */
#region

using System;
using System.Linq;
using System.Windows.Forms;
using Quaneno.Bin.Core;
using Quaneno.Common.Web.Json;
using Quaneno.Core;
using Quaneno.Util;
using Quaneno.USBClassLibrary;
using Quaneno.Web.Core;
using System.Threading;

#endregion

namespace Quaneno.QWriter.Core
{
    internal class NY4PlusBinFile : absBinFile
    {
        public NY4PlusBinFile(IBinFile binFile, string filePath)
            : base(binFile, filePath)
        {
        }

        public override string RecommendedFDB
        {
            get
            {
                // Each entry pairs a size label with a capacity of label*1024*1024/8; for example
                // 4 gives 524,288 and 64 gives 8,388,608. The array below must stay in ascending
                // order because the first fit wins.
                var otpBinResultPair = new { FlashSizeM = 4, FlashSizeByte = 4 * 1024 * 1024 / 8 };
                var otpNy4PlusBinResultPair = new { FlashSizeM = 8, FlashSizeByte = 8 * 1024 * 1024 / 8 };
                var otpNv6HBinResultPair = new { FlashSizeM = 16, FlashSizeByte = 16 * 1024 * 1024 / 8 };
                var otpNv6H4BinResultPair = new { FlashSizeM = 32, FlashSizeByte = 32 * 1024 * 1024 / 8 };
                var otps8500M15BinResultPair = new { FlashSizeM = 64, FlashSizeByte = 64 * 1024 * 1024 / 8 };

                var otpResultPairs = new[]
                                        {
                                            otpBinResultPair, otpNy4PlusBinResultPair, otpNv6HBinResultPair,
                                            otpNv6H4BinResultPair, otps8500M15BinResultPair
                                        };
                // A default CancellationToken means this read cannot be cancelled; a failed read
                // yields N/A.
                var getEvBufferResult = BinFile.GetEvBuffer(EvId.FUNC_BIT_NOR_CONTROLLER_CS, new WriterConfigData(BinFile, default(CancellationToken)));

                if (!getEvBufferResult.Ok)
                    return "N/A";
                var fileSize = getEvBufferResult.Buffer.Length;

                var flashSize = otpResultPairs.Where(t => fileSize <= t.FlashSizeByte).Select(t => t.FlashSizeM);

                // The loop returns on its first item, so the smallest fitting size is used. A
                // 600,000-byte buffer skips 4 and yields the base text followed by -08, since the
                // {1:00} format pads to two digits. A buffer over 8,388,608 bytes matches nothing
                // and falls through to N/A.
                foreach (var fsize in flashSize)
                    return string.Format("{0}-{1:00}", BaseRecommendedFDB, fsize);

                return "N/A";
            }
        }

        public override string RecommendedOTP
        {
            get
            {
                return RecommandIcText();
            }
        }

        public override string BaseRecommendedOTP
        {
            get { return EnumEx.GetDescription(OtpId.E812L); }
        }

        public override bool HasRecommendedIC
        {
            get { return true; }
        }
        
        public override bool SupportTrimSetting
        {
            get
            {
                return true;
            }
        }

        public override OtpId[] SupportOtpList
        {
            get
            {
                return new OtpId[]
                           {
                               OtpId.E8M16H16, OtpId.E8M32H16, OtpId.E812L
                           };
            }
        }

        public override OtpId UnknownDefaultOtpId
        {
            get
            {
                return OtpId.E812L;
            }
        }

        public override bool IsSelectMultiOtp
        {
            get
            {
                return true;
            }
        }

        public override bool UseOtpConfigFile(Otp otp)
        {
            return true;
        }

        /// <summary>
        /// An empty message paired with false means no OTP warning is shown for any target.
        /// </summary>
        public override Tuple<string, bool> ShowOtpWarningMessage(Otp targetOtp)
        {
            return new Tuple<string, bool>(string.Empty, false);
        }

        /// <summary>
        /// RecommendedOTP ends here, so it always equals BaseRecommendedOTP, the E812L description.
        /// </summary>
        protected override string RecommandIcText()
        {
            return BaseRecommendedOTP;
        }
    }
}
