/*
 * Builds OTP and EV images for NY7 chips from a bin file's raw data and converts NY7 config blocks
 * into options. The chip is resolved through the mask ROM catalogue. EvBuffer and OtpBuffer both
 * clear the top four bits of the words at indexes 0x100–0x3FF. The OTP image is the source padded
 * up to a multiple of 32 bytes, followed by a 0x1000-byte area that can hold the reserved block.
 * GetOtpBufferSize computes the same padded size from the raw EV data.
 */
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Configure.Core;
using Quaneno.Bin.Utils;

namespace Quaneno.Bin.Core
{
    internal class NY7ViewBinFile : OTPMicronsViewBinFile
    {
        #region Constructor / Destructor

        internal NY7ViewBinFile(MicronsPastBinFileReader binFileReader) : base(binFileReader)
        {
            // Both constructors build the chip the same way: a mask ROM catalogue id plus the chip
            // name, with no series argument.
            Chip = new Chip(MaskRomManager.GetBody(binFileReader.BinFileInfo.Chip).Id, binFileReader.BinFileInfo.Chip, null);
        }

        internal NY7ViewBinFile(BinFileReader binFileReader) : base(binFileReader)
        {
            Chip = new Chip(MaskRomManager.GetBody(binFileReader.BinFileInfo.Chip).Id, binFileReader.BinFileInfo.Chip, null);
        }

        #endregion

        #region Implementation of abstract members of ViewBinFile

        public override bool IsSupportOtp => true;
        public override bool IsSupportRollingCode
        {
            get
            {
                if (OtpBuffer == null) return false;

                // Bytes 28–31 must form either 0x0FFF0FFF (two 16-bit words of 0x0FFF on a
                // little-endian host) or all zeros. Any other value, or a missing OTP buffer,
                // means no rolling code.
                return BitConverter.ToUInt32(new byte[] { OtpBuffer[28], OtpBuffer[29], OtpBuffer[30], OtpBuffer[31] }, 0) == 0x0fff0fff || BitConverter.ToUInt32(new byte[] { OtpBuffer[28], OtpBuffer[29], OtpBuffer[30], OtpBuffer[31] }, 0) == 0;
            }
        }

        public override BinBufferResult GetOtpBuffer(OtpId id, ChipRevision revision, IConfigData config)
        {
            // Only OTP ids listed in the HT66F1 family are accepted.
            if (OtpManager.GetBodies(ChipFamily.HT66F1).All(localOtp => localOtp.Id != id))
            {
                return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT, new Dictionary<string, string> { { "OTP_ID", id.GetDescription() ?? "" } });
            }

            if (OtpBuffer == null) return new BinBufferResult(BinBufferErrorCode.NO_OTP_DATA);

            var otp = OtpManager.GetBody(id, revision);

            // NY7D chips reject any OTP whose ROM is as large as NY7D00's or larger.
            if (Chip.ChipSeries == ChipSeries.NY7D && otp.RomSizeInByte >= OtpManager.GetBody(OtpId.NY7D00).RomSizeInByte)
            {
                return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT, new Dictionary<string, string> { { "OTP_ID", otp.Id.GetDescription() ?? "" } });
            }

            // The whole padded buffer, including the 0x1000 tail, must fit in the target ROM.
            // Otherwise the request fails instead of truncating.
            if (otp.RomSizeInByte < OtpBuffer.Length)
            {
                return new BinBufferResult(BinBufferErrorCode.BUFFER_OVER_ROMSIZE);
            }

            var modify = GetOtpModify(id, revision, config);
            modify.Execute();

            return new BinBufferResult(modify.OtpBuffer);
        }

        protected override void SetEvBuffer(ByteBuffer buffer)
        {
            EvBuffer = new WordBuffer(buffer);

            // Byte offset i*2+1 is the high byte of word i. Keeping only its low nibble limits
            // words 0x100–0x3FF to 12 bits, the same mask SetOtpBuffer applies through word
            // indexing.
            for (var i = 0x100; i < 0x400; i++)
            {
                EvBuffer[i * 2 + 0x01] &= 0x0f;
            }
        }

        public override BinBufferResult GetEvBuffer(EvId id, ChipRevision revision, IConfigData config)
        {
            // FC00 is the only EV board this chip family serves.
            if (id != EvId.FC00)
            {
                return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_CHIP_EV_BOARD_OR_FDB);
            }

            if (EvBuffer == null) SetEvBuffer((ByteBuffer)GetRawData(RawDataType.Ev).Buffer);

            var modify = GetEvModify(id, revision, config);
            modify.Execute();

            return new BinBufferResult(modify.EvBuffer);
        }

        public override void SetOtpBuffer(ByteBuffer buffer)
        {
            var length = buffer.Length;
            // The length is rounded up to a multiple of 32. For example, 1000 bytes gives 1000 %
            // 32 = 8, so 1024. Then 0x1000 bytes are added, giving 5120. Padding bytes keep the
            // buffer's initial contents.
            if (length % 32 != 0)
            {
                length += 32 - length % 32;
            }

            OtpBuffer = new NY7OtpBuffer(length + 0x1000, null);

            for (var i = 0; i < buffer.Length; i++)
            {
                OtpBuffer[i] = buffer[i];
            }

            for (var i = 0x100; i < 0x400; i++)
            {
                ((IWordBuffer)OtpBuffer)[i] &= 0x0fff;
            }

            // If the reserved block is found, it is copied right after the padded length, inside
            // the extra 0x1000 bytes. If it is not found, that area is left as allocated.
            var testCodeData = BinFiles.GetTestCodeData("valratra_reserved_block", 0);

            if (testCodeData.Item1)
            {
                for (var i = 0; i < testCodeData.Item2.Length; i++)
                {
                    OtpBuffer[length + i] = testCodeData.Item2[i];
                }
            }
        }

        public override long GetOtpBufferSize
        {
            get
            {
                var gosu = GetRawData(RawDataType.Ev);
                if (gosu.Ok)
                {
                    var rawdata = gosu.Buffer;
                    // Uses the same rounding as SetOtpBuffer, so 1000 bytes of EV data report 1024
                    // + 0x1000 = 5120.
                    var length = rawdata.Length + (rawdata.Length % 32 == 0 ? 0 : 32 - rawdata.Length % 32);

                    return length + 0x1000;
                }

                return 0;
            }
        }

        internal bool Convert(QuanenoRiffNY7ConfigBlockInfo configBlockInfo)
        {
            try
            {
                // The three package test mode options are added only when the base conversion
                // succeeds. Any exception returns false, and options added before the throw are
                // not removed.
                if (Convert((QuanenoRiffAbstractConfigBlockInfo)configBlockInfo))
                {
                    Option.Add(OptionItem.PackageTestMode, new Option<SwitchType>(configBlockInfo.PackageTestMode ? SwitchType.On : SwitchType.Off, configBlockInfo.PackageTestMode ? 1 : 0));
                    Option.Add(OptionItem.PackageTestModeInputPin, new Option<PinType>(configBlockInfo.PackageTestModeInputPin, QuanenoRiffAbstractConfigBlockInfo.PinTypeConverter.Convert(configBlockInfo.PackageTestModeInputPin)));
                    Option.Add(OptionItem.PackageTestModeOutputPin, new Option<PinType>(configBlockInfo.PackageTestModeOutputPin, QuanenoRiffAbstractConfigBlockInfo.PinTypeConverter.Convert(configBlockInfo.PackageTestModeOutputPin)));
                    return true;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        #endregion
    }
}
