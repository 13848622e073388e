/*
 * Reads an NY8F-style bin file for viewing and serves its OTP image. The constructor picks a
 * mask-ROM or OTP chip from the file's chip name. GetEvBuffer turns an EV id into an OTP id and
 * defers to GetOtpBuffer. That method checks the id, the buffer and its size before running the
 * modify pass returned by GetOtpModify.
 */
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
    class NY8FViewBinFile : OTPMicronsViewBinFile
    {
        internal NY8FViewBinFile(BinFileReader binFileReader)
            : base(binFileReader)
        {
            // Quaneno Viewer는 GUI에서 Select Chip을 지원하지 않으므로 임의 설정한 Chip으로 Nyasm.exe의 ViewBin과 같은 OTPBuffer를 사용할 수 있도록 한다.
            Chip = OtpManager.GetBody(binFileReader.BinFileInfo.Chip).Id == OtpId.NA ?
                                            new Chip(MaskRomManager.GetBody(binFileReader.BinFileInfo.Chip).Id, binFileReader.BinFileInfo.Chip) :
                                            new Chip(OtpManager.GetBody(binFileReader.BinFileInfo.Chip).Id, binFileReader.BinFileInfo.ChipSeries, binFileReader.BinFileInfo.Chip);
        }

        public override long GetOtpBufferSize
        {
            get
            {
                var result = GetRawData(RawDataType.Ev);
                // A missing Ev raw-data block yields size 0 instead of an error.
                return result.Ok ? result.Buffer.Length : 0;
            }
        }

        public override bool IsSupportOtp
        {
            get { return Chip.IsMaskChip == false; }
        }

        public override bool IsSupportRollingCode
        {
            get { return false; }
        }

        public override BinBufferResult GetEvBuffer(EvId id, ChipRevision revision, IConfigData config)
        {
            return GetOtpBuffer(OtpManager.GetBody(id.GetDescription()).Id, revision, config);
        }

        public override BinBufferResult GetOtpBuffer(OtpId id, ChipRevision revision, IConfigData config)
        {
            // The checks run in this order, so a chip mismatch is reported before missing data or
            // an oversize buffer.
            if (Chip.OtpPN != id)
            {
                return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT, new System.Collections.Generic.Dictionary<string, string> { { "OTP_ID", id.GetDescription() ?? "" } });
            }

            if (OtpBuffer == null)
            {
                return new BinBufferResult(BinBufferErrorCode.NO_OTP_DATA);
            }

            // The last 256 bytes are not counted. Against a 4096-byte ROM, a 4352-byte buffer
            // passes (4352 - 256 = 4096), but a 4353-byte buffer fails.
            if (OtpManager.GetBody(id, revision).RomSizeInByte < OtpBuffer.Length - 256L)
            {
                return new BinBufferResult(BinBufferErrorCode.BUFFER_OVER_ROMSIZE);
            }

            var otp = GetOtpModify(id, revision, config);
            otp.Execute();
            return new BinBufferResult(otp.OtpBuffer);
        }

        public override void SetOtpBuffer(ByteBuffer buffer)
        {
            // Passes null in place of an OTP body, whereas NY8FOtpModify.Execute supplies one from
            // OtpManager.
            OtpBuffer = new NY8EOtpBuffer(buffer, null);
        }

        protected override void SetEvBuffer(ByteBuffer buffer)
        {
            EvBuffer = new WordBuffer(buffer);
        }
    }
}
