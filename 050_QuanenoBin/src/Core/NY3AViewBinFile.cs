/*
 * Gives NY3A-series view bins their OTP and EV output. The constructor registers raw data blocks
 * by type, and the OTP buffer properties wrap those blocks lazily on first read. GetOtpBuffer
 * checks the requested chip against those buffers, then hands the work to a modifier object and
 * returns its result. GetEvBuffer rejects other EV boards, and it rejects bins whose EV data needs
 * a newer chip revision than the one requested.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// 表示用Bin
    /// NY31以降、Quaneno.Bin.Core.ViewInterface.IOtpBinFileの実装
    /// </summary>
    internal abstract class NY3AViewBinFile : NY3BaseViewBinFile, IOtpBinFile
    {
        private ByteBuffer _otpBuffer;

        public ByteBuffer OtpBuffer
        {
            get
            {
                // Built on first read from the Otp raw data. A failed lookup returns null without
                // caching, so a later read tries again.
                if (_otpBuffer == null)
                {
                    BinBufferResult result = GetRawData(RawDataType.Otp);
                    if (!result.Ok)
                        return null;
                    SetOtpBuffer((ByteBuffer)result.Buffer);
                }

                return _otpBuffer;
            }
            private set => _otpBuffer = value;
        }

        private ByteBuffer _ny3P010AOtpBuffer;

        public ByteBuffer NY3P010AOtpBuffer
        {
            get
            {
                // Same lazy pattern as OtpBuffer, drawing on the NY3P010A raw data block.
                if (_ny3P010AOtpBuffer == null)
                {
                    BinBufferResult result = GetRawData(RawDataType.NY3P010A);
                    if (!result.Ok)
                        return null;
                    SetNY3P010AOtpBuffer((ByteBuffer)result.Buffer);
                }
                return _ny3P010AOtpBuffer;
            }
            protected set => _ny3P010AOtpBuffer = value;
        }

        protected NY3AViewBinFile(absNY3PastBinFileReader binFileReader) : base(binFileReader)
        {
            BinFileInfo = binFileReader.BinFileInfo;
            LimitInfo = binFileReader.LimitInfo;
            Chip = OtpManager.GetBody(binFileReader.BinFileInfo.Chip).Id != (OtpId)(-1)
                ? new Chip(OtpManager.GetBody(binFileReader.BinFileInfo.Chip).Id,
                    binFileReader.BinFileInfo.ChipSeries, binFileReader.BinFileInfo.Chip)
                : new Chip(MaskRomManager.GetBody(binFileReader.BinFileInfo.Chip).Id, binFileReader.BinFileInfo.Chip,
                    binFileReader.BinFileInfo);
            Convert(binFileReader);
            ApplicationVersion = binFileReader.ProductVersion;
            // Ev is always registered; Otp and NY3P010A are registered only when the reader has
            // them, and the lazy buffer properties return null for a missing block.
            RawDatas.Add(RawDataType.Ev, new ByteBuffer(binFileReader.EvData));
            if (binFileReader.OtpData != null)
                RawDatas.Add(RawDataType.Otp, new ByteBuffer(binFileReader.OtpData));
            if (binFileReader.NY3P010AOtpData != null)
                RawDatas.Add(RawDataType.NY3P010A, new ByteBuffer(binFileReader.NY3P010AOtpData));
        }
        /// <summary>
        /// Relies on the base constructor to register the Ev and Otp raw data; no NY3P010A block is
        /// added on this path.
        /// </summary>
        protected NY3AViewBinFile(BinFileReader binFileReader) : base(binFileReader)
        {
        }

        public void SetOtpBuffer(ByteBuffer buffer)
        {
            OtpBuffer = new NY3AOtpBuffer(buffer, 16, 0xFF);
        }

        public long GetOtpBufferSize
        {
            get
            {
                BinBufferResult result = GetRawData(RawDataType.Otp);
                // Rounds the Otp raw data length up to a multiple of 0x10: a length of 0x1234 has
                // remainder 4 and gives 0x1240, 0x1000 stays 0x1000, and missing data gives 0.
                return result.Ok
                    ? result.Buffer.Length + (result.Buffer.Length % 0x10 == 0 ? 0 : 0x10 - result.Buffer.Length % 0x10)
                    : 0;
            }
        }

        public void SetNY3P010AOtpBuffer(ByteBuffer buffer)
        {
            NY3P010AOtpBuffer = new NY3P010AOtpBuffer(buffer, 16, 0xFF);
        }

        public override BinBufferResult GetOtpBuffer(OtpId id, ChipRevision revision, IConfigData config)
        {
            // Order of checks: the id must belong to the NY3A family, then the matching buffer
            // must exist, then it must fit the chip's ROM size. A null description becomes an
            // empty OTP_ID value.
            if (OtpManager.GetBodies(ChipFamily.NY3A).All(otp => otp.Id != id))
                return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT,
                    new Dictionary<string, string> { { "OTP_ID", id.GetDescription() ?? "" } });

            // NY3_P010A_R00 uses its own buffer and modifier and skips the bit check below.
            if (id == OtpId.NY3_P010A_R00)
            {
                if (NY3P010AOtpBuffer == null)
                    return new BinBufferResult(BinBufferErrorCode.NO_OTP_DATA);
                if (OtpManager.GetBody(id, revision).RomSizeInByte < NY3P010AOtpBuffer.Length)
                    return new BinBufferResult(BinBufferErrorCode.BUFFER_OVER_ROMSIZE);
                NY3P010AOtpModify ny3P010AOtpModify = new(this)
                {
                    Id = id,
                    Revision = revision,
                    Config = config
                };
                ny3P010AOtpModify.Execute();
                return new BinBufferResult(ny3P010AOtpModify.OtpBuffer);
            }

            if (OtpBuffer == null)
                return new BinBufferResult(BinBufferErrorCode.NO_OTP_DATA);
            if (OtpManager.GetBody(id, revision).RomSizeInByte < OtpBuffer.Length)
                return new BinBufferResult(BinBufferErrorCode.BUFFER_OVER_ROMSIZE);
            if (id == OtpId.NY3_A02_R00 && revision == ChipRevision.A)
            {
                // For NY3_A02_R00 at revision A, bit 4 of the OTP byte at 0x210E must be set: 0x10
                // passes, while 0xEF fails with OTP_NOT_SUPPORT_FAST.
                if ((OtpBuffer[0x210E] >> 4 & 1) == 0)
                    return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT_FAST,
                        new Dictionary<string, string> { { "OTP_ID", id.GetDescription() } });
            }
            absOtpModify absOtpModify = GetOtpModify(id, revision, config);
            absOtpModify.Execute();
            return new BinBufferResult(absOtpModify.OtpBuffer);
        }
        public override BinBufferResult GetEvBuffer(EvId id, ChipRevision revision, IConfigData config)
        {
            // Only the NY3_D0xC_M0xB board is accepted, and the requested revision must not be
            // below MinEvRevision in the enum's order.
            if (id != EvId.NY3_D0xC_M0xB)
                return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_CHIP_EV_BOARD_OR_FDB);
            if (revision < MinEvRevision)
                return new BinBufferResult(BinBufferErrorCode.BIN_USES_NEW_FUNCTION);
            // Fills EvBuffer from the stored raw data; the result wraps it with the same second
            // argument of 1 that SetEvBuffer uses.
            SetEvBufferFromRawData();
            if (EvBuffer == null)
                return new BinBufferResult(BinBufferErrorCode.NO_OTP_DATA);
            return new BinBufferResult(new ByteBuffer(EvBuffer, 1));
        }

        /// <summary>
        /// bin情報を元に動作に必要な最小限のEVリビジョンを返す。
        /// </summary>
        private ChipRevision MinEvRevision
        {
            get
            {
                IBuffer evData = GetRawData(RawDataType.Ev).Buffer;
                byte data = evData[0x210E];
                // When the low two bits of the byte at 0x210E are both clear, bit 0x40 in that
                // byte or in the byte at 0x2102 requires C; otherwise only its own bit 0x40
                // counts. Example: 0x01 with 0x2102 = 0x40 gives A, while 0x00 with the same
                // 0x2102 gives C.
                if ((data & 0x3) == 0)
                {
                    if ((data & 0x40) == 0x40 || (evData[0x2102] & 0x40) == 0x40)
                        return ChipRevision.C;
                }
                else
                {
                    if ((data & 0x40) == 0x40)
                        return ChipRevision.C;
                }

                return ChipRevision.A;
            }
        }
    }
}
