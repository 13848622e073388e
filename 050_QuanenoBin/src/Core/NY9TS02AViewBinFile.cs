/*
 * Variant of the NY9T view file for the NY9TS02A OTP id, which the base class rejects. Its OTP
 * image is two bytes taken from EV raw data offsets 0x3FC and 0x3FE. It is built lazily on the
 * first read of OtpBuffer and then size-checked and modified as in the base.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using MaskRom = Quaneno.Core.MaskRomManager;
using Otp = Quaneno.Core.OtpManager;
using Ev = Quaneno.Core.EvManager;
using OtpId = Quaneno.Core.OtpId;
using EvId = Quaneno.Core.EvId;
using EnumEx = Quaneno.Util.EnumEx;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
    internal class NY9TS02AViewBinFile : NY9TViewBinFile
    {
        private ByteBuffer _otpBuffer;
        public NY9TS02AViewBinFile(BinFileReader binFileReader)
            : base(binFileReader)
        {
            // Unlike the base, the chip id comes from the OTP body, and the chip series is
            // included.
            this.Chip = new Chip(Otp.GetBody(binFileReader.BinFileInfo.Chip).Id, binFileReader.BinFileInfo.ChipSeries, binFileReader.BinFileInfo.Chip);
        }
        public override ByteBuffer OtpBuffer
        {
            get
            {
                // Built once; if the raw EV data is unavailable, null is returned and the build is
                // retried on the next read, and the raw buffer must reach offset 0x3FE.
                if (this._otpBuffer == null)
                {
                    var rawBinBuffer = this.GetRawData(RawDataType.Ev);
                    if (!rawBinBuffer.Ok)
                    {
                        return null;
                    }
                    this.SetOtpBuffer(new ByteBuffer(new byte[] { rawBinBuffer.Buffer[0x3FC], rawBinBuffer.Buffer[0x3FE] }));
                }
                return this._otpBuffer;
            }
            protected set
            {
                this._otpBuffer = value;
            }
        }
        public override BinBufferResult GetOtpBuffer(OtpId id, ChipRevision revision, IConfigData config)
        {
            // Accepts only NY9TS02A, and only when it is among the NY9 OTP bodies.
            if (Otp.GetBodies(ChipFamily.NY9).Any(localOtp => localOtp.Id == id && localOtp.Id == OtpId.NY9TS02A ) == false)
            {
                return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT, new Dictionary<string, string>() { { "OTP_ID", id.GetDescription() ?? "" } });
            }
            if (this.OtpBuffer == null)
            {
                return new BinBufferResult(BinBufferErrorCode.NO_OTP_DATA, null);
            }
            if (Otp.GetBody(id, revision).RomSizeInByte < this.OtpBuffer.Length)
            {
                return new BinBufferResult(BinBufferErrorCode.BUFFER_OVER_ROMSIZE, null);
            }
            var otpGen = this.GetOtpModify(id, revision, config);
            otpGen.Execute();
            return new BinBufferResult(otpGen.OtpBuffer);
        }
        public override void SetOtpBuffer(ByteBuffer buffer)
        {
            OtpBuffer = new ByteBuffer(buffer, 1, (byte)0);
        }
        /// <summary>
        /// Fixed at two bytes, matching the two bytes picked from the raw data.
        /// </summary>
        public override long GetOtpBufferSize { get { return 2; } }
    }
}
