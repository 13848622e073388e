/*
 * Handles one chip's view bin file and checks each OTP or EV request against the single id it
 * serves. The EV word buffer is built from the raw EV data the first time it is requested. OTP
 * requests run a modifier from GetOtpModify on the stored buffer and return the result.
 * SetOtpBuffer pads a stored OTP buffer to a multiple of 16 bytes. The size reported for the OTP
 * buffer is also derived from the raw EV data length.
 */
using Quaneno.Configure.Core;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;

namespace Quaneno.Bin.Core
{
    internal class NY9UBViewBinFile : OTPMicronsViewBinFile
    {
        #region Constructor		
	    internal NY9UBViewBinFile(BinFileReader binFileReader)
            : base(binFileReader)
        {
            // The chip id comes from the MaskRomManager body of the chip named in the file info.
            Chip = new Chip(MaskRomManager.GetBody(binFileReader.BinFileInfo.Chip).Id, binFileReader.BinFileInfo.Chip);
        }
        #endregion

        #region Overrides of OtpBinFile

        public override bool IsSupportOtp
        {
            get
            {
                return true;
            }
        }

        public override bool IsSupportRollingCode
        {
            get
            {
                // With no OTP buffer there is nothing to inspect, so rolling code is reported
                // unsupported instead of indexing null.
                if (OtpBuffer == null)
                {
                    return false;
                }

                // Bytes 28 to 31 are joined into one 32-bit value in BitConverter's platform byte
                // order. Only an exact match with 0x3ff03ff counts as rolling-code support.
                return BitConverter.ToUInt32(new byte[] { OtpBuffer[28], OtpBuffer[29], OtpBuffer[30], OtpBuffer[31] }, 0) == 0x3ff03ff;
            }
        }

        /// <summary>
        /// 有需要的子類別，請複寫此方法
        /// </summary>
        public override BinBufferResult GetOtpBuffer(OtpId id, ChipRevision revision, IConfigData config)
        {
            // Any id other than NY9UB_VO01_0001 fails with OTP_NOT_SUPPORT. The error carries the
            // id's description, or an empty string when there is none.
            if (id != OtpId.NY9UB_VO01_0001)
            {
                return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT, new Dictionary<string, string>
                {
                    {"OTP_ID", id.GetDescription()??""},
                });
            }

            if(OtpBuffer == null)
            {
                return new BinBufferResult(BinBufferErrorCode.NO_OTP_DATA);
            }
            // The size is checked on the stored buffer before modification. A buffer longer than
            // the revision's ROM size fails, and one of exactly that size passes.
            if (OtpManager.GetBody(id, revision).RomSizeInByte < OtpBuffer.Length)
            {
                return new BinBufferResult(BinBufferErrorCode.BUFFER_OVER_ROMSIZE);
            }

            // Execute runs before buffer.OtpBuffer is read, so the result holds the buffer after
            // the modifier has applied the config.
            var buffer = GetOtpModify(id, revision, config);
            buffer.Execute();
            return new BinBufferResult(buffer.OtpBuffer);
        }
        #endregion

        #region Implementation of IEvBinFile

        public override BinBufferResult GetEvBuffer(EvId id, ChipRevision revision, IConfigData config)
        {
            // Any EV id other than NY9UB_EV02_0001 is reported as a chip, EV board or FDB
            // mismatch.
            if (id != EvId.NY9UB_EV02_0001)
            {
                return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_CHIP_EV_BOARD_OR_FDB);
            }

            // The first request fills the EV buffer from the raw EV data through SetEvBuffer, and
            // later requests reuse it.
            if (EvBuffer == null)
            {
                SetEvBuffer((ByteBuffer)GetRawData(RawDataType.Ev).Buffer);
            }

            // EV data also goes through a modifier built from the id, revision and config before
            // it is returned.
            var buffer = GetEvModify(id, revision, config);
            buffer.Execute();
            return new BinBufferResult(buffer.EvBuffer);
        }

        /// <summary>
        /// Sets the ev buffer.
        /// </summary>
        /// <param name="buffer">The buffer.</param>
        protected override void SetEvBuffer(ByteBuffer buffer)
        {
            EvBuffer = new WordBuffer(buffer);
        }
        #endregion

        #region Overrides of OtpBinFile
        public override void SetOtpBuffer(ByteBuffer buffer)
        {
            // The OTP buffer is wrapped with 16 as its second argument. A tail short of a multiple
            // of 16 is filled in below.
            OtpBuffer = new NY9UBOtpBuffer(buffer, 16, 0, null);

            if (buffer.Length % 16 != 0)
            {
                // For example, length 37 gives 37 % 16 = 5, so offset is 11. Indices 37 to 47 are
                // written, with even indices set to 0xFF and odd ones to 0x03.
                var offset = 16 - buffer.Length % 16;
                for (var i = buffer.Length; i < buffer.Length + offset; i++)
                {
                    OtpBuffer[i] = (byte)(i % 2 == 0 ? 0xFF : 0x03);
                }
            }
        }

        public override long GetOtpBufferSize
        {
            get
            {
                var lastBinBufferResult = GetRawData(RawDataType.Ev);
                if (lastBinBufferResult.Ok)
                {
                    // The raw EV length is rounded up to the next multiple of 16, so 37 bytes
                    // gives 48 and 32 stays 32. A failed raw read gives 0.
                    return lastBinBufferResult.Buffer.Length + ((lastBinBufferResult.Buffer.Length % 16) == 0 ? 0 : 16 - (lastBinBufferResult.Buffer.Length % 16));
                }
                return 0;
            }
        }
        #endregion

        #region Implementation of INY9UBViewBinFile
        /// <summary>
        /// Converts the specified config block info.
        /// </summary>
        /// <param name="configBlockInfo">The config block info.</param>
        /// <returns><c>true</c> if the conversion succeeded, <c>false</c> otherwise.</returns>
        internal bool Convert(QuanenoRiffNY9UBConfigBlockInfo configBlockInfo)
        {
            try
            {
                // The conversion is done by the overload for the abstract config block type. Any
                // exception it throws is reported as false.
                return Convert((QuanenoRiffAbstractConfigBlockInfo)configBlockInfo);
            }
            catch
            {
                return false;
            }
        }
        #endregion
    }
}
