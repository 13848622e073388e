/*
 * Adapts a loaded image to the writer for one chip family. It suggests a flash part by adding the
 * smallest flash size that holds a generated buffer, and names a recommended chip through
 * BinFileManager. It also fixes six selectable chip variants and warns when a mask-ROM image has
 * fewer pins than the chosen target. The computed members read the wrapped BinFile on each access,
 * so nothing is cached.
 */
using System;
using System.Linq;
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Bin.Utils;
using Quaneno.Core;
using Quaneno.USBClassLibrary;
using Quaneno.Util;

namespace Quaneno.QWriter.Core
{
    /// <summary>
    /// Handles image files for the VALRATRA family, offering a flash size by buffer length and several
    /// chip variants to choose from.
    /// </summary>
    internal class NY7BinFile : absBinFile
    {
        public NY7BinFile(IBinFile binFile, string filePath) : base(binFile, filePath)
        {
        }

        /// <summary>
        /// Builds a buffer with WriterConfigData and tries sizes 4, 8, 16 and 32 in order,
        /// returning on the first whose byte capacity (size × 1024 × 1024 / 8) holds it. A
        /// 600000-byte buffer misses 4 (524288) and fits 8 (1048576), giving the base name plus
        /// "-08". A failed build or a buffer over 4194304 bytes yields "N/A".
        /// </summary>
        public override string RecommendedFDB
        {
            get
            {
                var result = BinFile.GetEvBuffer((EvId)7, new WriterConfigData(BinFile));
                if (result.Ok)
                {
                    var size = result.Buffer.Length;
                    foreach (var flashSizeM in from flashSizeM in new int[] { 4, 8, 16, 32 }
                                               let flashSizeByte = flashSizeM * 1024 * 1024 / 8
                                               where size <= flashSizeByte
                                               select flashSizeM)
                    {
                        return $"{BaseRecommendedFDB}-{flashSizeM:00}";
                    }
                }
                return "N/A";
            }
        }

        public override string RecommendedOTP => BaseRecommendedOTP;

        public override string BaseRecommendedOTP
        {
            get
            {
                var otpId = BinFileManager.RecommendedOtp(BinFile);
                if (otpId == OtpId.NotFound) return "N/A";
                return otpId.GetDescription();
            }
        }

        public override bool HasRecommendedIC => true;
        public override bool SupportTrimSetting => true;
        public override OtpId[] SupportOtpList => new OtpId[]
        {
            OtpId.NY7V085, OtpId.NY7V045, OtpId.NY7V005,
            OtpId.NY7V015, OtpId.NY7V025, OtpId.NY7V055,
        };
        public override OtpId UnknownDefaultOtpId => OtpId.NY7V005;
        public override bool IsSelectMultiOtp => true;

        public override bool UseOtpConfigFile(Otp otp)
            => otp.Generation == ChipGeneration._16bit;

        /// <summary>
        /// Only mask-ROM images whose body casts to IMicronMaskRom are checked. A target of 24 or
        /// more pins against a body under 24, or 16 or more against a body under 16, warns unless
        /// the target is NY7V005. Every other case returns an empty message.
        /// </summary>
        public override Tuple<string, bool> ShowOtpWarningMessage(Otp targetOtp)
        {
            if (BinFile.Chip.IsMaskChip)
            {
                var body = MaskRomManager.GetBody(BinFile.Chip.MaskPN) as IMicronMaskRom;
                if (body is not null)
                {
                    if ((targetOtp.PinCount >= 24 && body.Pins.Count < 24) ||
                        (targetOtp.PinCount >= 16 && body.Pins.Count < 16))
                        if (targetOtp.Id != OtpId.NY7V005)
                            return new Tuple<string, bool>(MessageTable.Ny7OtpWarning, false);
                }
            }
            return new Tuple<string, bool>(string.Empty, false);
        }
    }
}
