/*
 * Adapts a loaded image to the writer for a further chip family. It suggests a flash part sized to
 * a generated buffer, a recommended chip through BinFileManager, a fallback chip for mask-ROM
 * images, and whether protection applies by chip series. No trim setting is offered.
 */
using System;
using System.Linq;
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.USBClassLibrary;
using Quaneno.Util;
using Quaneno.Bin.Utils;
using Quaneno.Core;
using Quaneno.Web.Plugin;


namespace Quaneno.QWriter.Core
{
    internal class NY9TBinFile : absBinFile
    {
        public NY9TBinFile(IBinFile binFile, string filePath) : base(binFile, filePath)
        {
        }

        /// <summary>
        /// Same first-fit search as a sized flash suggestion, but over 2, 4 and 8, so capacities
        /// are 262144, 524288 and 1048576 bytes. A 300000-byte buffer gives "-04"; anything over
        /// 1048576 bytes, or a failed build, gives "N/A".
        /// </summary>
        public override string RecommendedFDB
        {
            get
            {
                var result = BinFile.GetEvBuffer((EvId)11, new WriterConfigData(BinFile));
                if (result.Ok)
                {
                    var size = result.Buffer.Length;
                    foreach (var flashSizeM in from flashSizeM in new int[] { 2, 4, 8 }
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

        public override bool SupportTrimSetting => false;

        /// <summary>
        /// Mask-ROM images fall back to NY9T035M; other images reuse the chip's own part ID.
        /// </summary>
        public override OtpId UnknownDefaultOtpId
        {
            get
            {
                if (BinFile.Chip.IsMaskChip) return OtpId.NY9T035M;
                return BinFile.Chip.OtpPN;
            }
        }

        /// <summary>
        /// Protection is offered for every series except V1_Series.
        /// </summary>
        public override bool SupportProtectOtp
        {
            get
            {
                if (BinFile.Chip.ChipSeries == ChipSeries.V1_Series) return false;
                return true;
            }
        }
    }
}
