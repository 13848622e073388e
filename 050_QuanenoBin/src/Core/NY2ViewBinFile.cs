/*
 * Builds a read-only view of an NY2-series bin from a reader. The first constructor copies the bin
 * info, limits, converted contents and product version from a past-format reader. It then picks a
 * Chip description and stores the Ev raw data, plus the Otp raw data when present. The second
 * constructor only picks the Chip and stores the same raw data.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// 表示用Bin
    /// NY2以降、Quaneno.Bin.Core.ViewInterface.IQTone、IOtpBinFileの実装
    /// </summary>
    internal class NY2ViewBinFile : NY2BaseViewBinFile
    {
        internal NY2ViewBinFile(absNY2PastBinFileReader binFileReader) : base(binFileReader)
        {
            BinFileInfo = binFileReader.BinFileInfo;
            LimitInfo = binFileReader.LimitInfo;
            // A chip known to OtpManager (an Id other than -1) gets an OTP-based Chip built with
            // its series; otherwise the Chip is built from the MaskRomManager entry and the full
            // bin info.
            Chip = OtpManager.GetBody(binFileReader.BinFileInfo.Chip).Id != (OtpId)(-1)
                ? new Chip(OtpManager.GetBody(binFileReader.BinFileInfo.Chip).Id,
                    binFileReader.BinFileInfo.ChipSeries, binFileReader.BinFileInfo.Chip)
                : new Chip(MaskRomManager.GetBody(binFileReader.BinFileInfo.Chip).Id, binFileReader.BinFileInfo.Chip,
                    binFileReader.BinFileInfo);
            Convert(binFileReader);
            ApplicationVersion = binFileReader.ProductVersion;
            RawDatas.Add(RawDataType.Ev, new ByteBuffer(binFileReader.EvData));
            if (binFileReader.OtpData != null)
                RawDatas.Add(RawDataType.Otp, new ByteBuffer(binFileReader.OtpData));
        }

        internal NY2ViewBinFile(BinFileReader binFileReader) : base(binFileReader)
        {
            Chip = OtpManager.GetBody(binFileReader.BinFileInfo.Chip).Id != (OtpId)(-1)
                ? new Chip(OtpManager.GetBody(binFileReader.BinFileInfo.Chip).Id,
                    binFileReader.BinFileInfo.ChipSeries, binFileReader.BinFileInfo.Chip)
                : new Chip(MaskRomManager.GetBody(binFileReader.BinFileInfo.Chip).Id, binFileReader.BinFileInfo.Chip,
                    binFileReader.BinFileInfo);
            RawDatas.Add(RawDataType.Ev, new ByteBuffer(binFileReader.EvData));
            if (binFileReader.OtpData != null)
                RawDatas.Add(RawDataType.Otp, new ByteBuffer(binFileReader.OtpData));
        }
    }

}
