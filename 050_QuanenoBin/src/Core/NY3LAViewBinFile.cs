/*
 * Provides the view bin for NY3-LA chips and offers only EV output. Its Chip always comes from
 * MaskRomManager, OTP is reported as unsupported, and GetEvBuffer serves only the NY3_LA board.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// 表示用Bin
    /// NY31以降、Quaneno.Bin.Core.ViewInterface.IOtpBinFileの実装
    /// </summary>
    internal class NY3LAViewBinFile : NY3BaseViewBinFile
    {
        internal NY3LAViewBinFile(absNY3PastBinFileReader binFileReader) : base(binFileReader)
        {
            BinFileInfo = binFileReader.BinFileInfo;
            LimitInfo = binFileReader.LimitInfo;
            Chip = new Chip(MaskRomManager.GetBody(binFileReader.BinFileInfo.Chip).Id, binFileReader.BinFileInfo.Chip,
                binFileReader.BinFileInfo);
            Convert(binFileReader);
            ApplicationVersion = binFileReader.ProductVersion;
            // Only the Ev raw data is registered on this path, with no Otp.
            RawDatas.Add(RawDataType.Ev, new ByteBuffer(binFileReader.EvData));
        }

        internal NY3LAViewBinFile(BinFileReader binFileReader) : base(binFileReader)
        {
            // The base constructor has already registered the Ev and Otp raw data on this path.
            Chip = new Chip(MaskRomManager.GetBody(binFileReader.BinFileInfo.Chip).Id, binFileReader.BinFileInfo.Chip,
                binFileReader.BinFileInfo);
        }

        public override bool IsSupportOtp => false;
        public override BinBufferResult GetOtpBuffer(OtpId id, ChipRevision revision, IConfigData config)
        {
            // Always reports NO_OTP_DATA, whatever id, revision or config is passed.
            return new BinBufferResult(BinBufferErrorCode.NO_OTP_DATA);
        }

        public override BinBufferResult GetEvBuffer(EvId id, ChipRevision revision, IConfigData config)
        {
            // Has no revision check, unlike the NY3A view; any revision passes once the board is
            // NY3_LA.
            if (id != EvId.NY3_LA)
                return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_CHIP_EV_BOARD_OR_FDB);
            SetEvBufferFromRawData();
            if (EvBuffer == null)
                return new BinBufferResult(BinBufferErrorCode.NO_OTP_DATA);
            return new BinBufferResult(new ByteBuffer(EvBuffer, 1));
        }
    }
}
