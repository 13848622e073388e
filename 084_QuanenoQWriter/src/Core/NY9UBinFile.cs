/*
 * Adapts a loaded image to the writer for one more chip family. It passes the base flash name
 * through, recommends a chip via BinFileManager, and offers trim at a single voltage.
 */
using System.Collections.Generic;
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Bin.Factory;
using Quaneno.USBClassLibrary;
using Quaneno.Util;
using Quaneno.Bin.Utils;
using Quaneno.Web.Plugin;
using Quaneno.Core;

namespace Quaneno.QWriter.Core
{
    internal class NY9UBinFile : absBinFile
    {
        public NY9UBinFile(IBinFile binFile, string filePath) : base(binFile, filePath)
        {
        }

        public override string RecommendedFDB => BaseRecommendedFDB;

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

        /// <summary>
        /// Mask-ROM images fall back to NY9U019; other images keep the chip's own part ID.
        /// </summary>
        public override OtpId UnknownDefaultOtpId
        {
            get
            {
                if (BinFile.Chip.IsMaskChip) return OtpId.NY9U019;
                return BinFile.Chip.OtpPN;
            }
        }

        /// <summary>
        /// Offered only for V3_Series chips.
        /// </summary>
        public override bool SupportIrSelectedCode => Chip.ChipSeries == ChipSeries.V3_Series;

        /// <summary>
        /// A new single-entry list on each read, so trimming is offered at 5.0V only.
        /// </summary>
        public override List<Quaneno.Bin.Core.Options.VoltageType> TrimVddList => new()
        {
            Bin.Core.Options.VoltageType.Normal_5_0V
        };
    }
}
