/*
 * View of an NY8 OTP bin file whose chip comes from the OTP body and series. The reader's EV data
 * fills both the EV buffer and the OTP buffer, with the OTP copy's 32-byte tail marked.
 * GetOtpBuffer checks the id, ROM size and chip before running the OTP modify model.
 */
using System.Collections.Generic;
using Quaneno.Bin.Factory;
using Quaneno.Core;
using Quaneno.Tool.Bin.Core;

namespace Quaneno.Bin.Core
{
    // 20160611
    // 不可隨意更改 會影響元件相容
    internal class NY8ViewBinFile : MicronsViewBinFile, IOtpBinFile
    {
        // 20160611
        // 不可隨意更改 會影響元件相容
        internal NY8ViewBinFile(BinFileReader binFileReader)
            : base(binFileReader)
        {
            Chip = new Chip(OtpManager.GetBody(binFileReader.BinFileInfo.Chip).Id, binFileReader.BinFileInfo.ChipSeries);
            SetEvBuffer(binFileReader.EvData);
            SetOtpBuffer(binFileReader.EvData);
        } 

        public override bool IsSupportOtp
        {
            get { return true; }
        }

        public override bool IsSupportRollingCode
        {
            get
            {
                // Rolling code is reported when EV bytes 28 through 31 all hold 0xFF, so the EV
                // raw data must be at least 32 bytes.
                return RawDatas[RawDataType.Ev][28] == 0xff && 
                    RawDatas[RawDataType.Ev][29] == 0xff && 
                    RawDatas[RawDataType.Ev][30] == 0xff && 
                    RawDatas[RawDataType.Ev][31] == 0xff;
            }
        }

        // 20160613
        // 不可隨意更改 會影響元件相容
        public override BinBufferResult GetOtpBuffer(OtpId id, ChipRevision revision, IConfigData config)
        {
            // Checks run in order, so an id outside NM0–NM5 is reported as NOT_MATCH_CHIP before
            // the size is checked. The buffer must be exactly the ROM size plus a 32-byte tail,
            // and the chip's OTP part number must equal this id.
            if (id != OtpIdFactory.GetId("NM0") && id != OtpIdFactory.GetId("NM1") && id != OtpIdFactory.GetId("NM2") && id != OtpIdFactory.GetId("NM3") && id != OtpIdFactory.GetId("NM4") && id != OtpIdFactory.GetId("NM5"))
                return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_CHIP);
            if (OtpManager.GetBody(id, revision).RomSizeInByte != OtpBuffer.Length - 32)
                return new BinBufferResult(BinBufferErrorCode.BUFFER_OVER_ROMSIZE);
            if (Chip.OtpPN != id)
                return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_CHIP);
            var model = GetOtpModify(id, revision, config);
            model.Excuse();
            return new BinBufferResult(model.OtpBuffer);
        }

        public override BinBufferResult GetEvBuffer(EvId id, ChipRevision revision, IConfigData config)
        {
            if (id != EvIdFactory.GetId("NM"))
                return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_CHIP);
            return new BinBufferResult(new ByteBuffer(EvBuffer));
        }

        protected sealed override void SetEvBuffer(IList<byte> buffer)
        {
            EvBuffer = new WordBuffer(buffer.Count);
            for (var i = 0; i < buffer.Count; i++)
                EvBuffer[i] = buffer[i];
        }

        public void SetOtpBuffer(IList<byte> buffer)
        {
            OtpBuffer = new WordBuffer(buffer.Count);
            for (var i = 0; i < buffer.Count; i++)
                OtpBuffer[i] = buffer[i];
            // Sets the top two bits of every second byte in the last 32, starting with the second
            // one. For example, a 100-byte buffer gets indices 69, 71, …, 99, which is sixteen
            // bytes.
            for (var i = buffer.Count - 32 + 1; i < buffer.Count; i += 2)
                OtpBuffer[i] = (byte)(buffer[i] | 0xC0);
        }
    }
}
