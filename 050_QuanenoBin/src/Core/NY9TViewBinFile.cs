/*
 * NY9T view file built from either reader type, with the chip resolved from the mask ROM body
 * named in the file info. It generates OTP images for any NY9 OTP id except NY9TS02A, and EV
 * images only for the NY9 series board, both by running modifier objects over buffers held by the
 * base class. The Convert overloads merge parsed RIFF chunks into this state: PAL tables by raw
 * data type, and per-pin quick-code and sink-type options. Each returns false instead of throwing,
 * and changes made before a failure stay in place.
 */
using System.Collections.Generic;
using System.Linq;

using Quaneno.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Configure.Core;
using Quaneno.Util;
using Quaneno.Tools;

namespace Quaneno.Bin.Core
{
    internal class NY9TViewBinFile : OTPMicronsViewBinFile
    {
        /// <summary>
        /// One PAL table per raw data type; a second table of the same type makes Convert return
        /// false, because Dictionary.Add throws on a duplicate key.
        /// </summary>
        internal Dictionary<RawDataType, ByteBuffer> PalBuffer { get; } = new Dictionary<RawDataType, ByteBuffer>();
        internal NY9TViewBinFile(MicronsPastBinFileReader binFileReader) : base(binFileReader)
        {
            this.Chip = new Chip(MaskRomManager.GetBody(binFileReader.BinFileInfo.Chip).Id, binFileReader.BinFileInfo.Chip);
        }
        internal NY9TViewBinFile(BinFileReader binFileReader) : base(binFileReader)
        {
            this.Chip = new Chip(MaskRomManager.GetBody(binFileReader.BinFileInfo.Chip).Id, binFileReader.BinFileInfo.Chip);
        }
        public override bool IsSupportOtp
        {
            get { return true; }
        }
        public override bool IsSupportRollingCode
        {
            get { return false; }
        }
        public override BinBufferResult GetOtpBuffer(OtpId id, ChipRevision revision, IConfigData config)
        {
            // Any NY9 body except NY9TS02A, which the derived class handles.
            if (OtpManager.GetBodies(ChipFamily.NY9).Any(localOtp => localOtp.Id == id && localOtp.Id != OtpId.NY9TS02A) == false)
            {
                return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT, new Dictionary<string, string>() { { "OTP_ID", id.GetDescription() ?? "" } });
            }
            if (this.OtpBuffer == null)
            {
                return new BinBufferResult(BinBufferErrorCode.NO_OTP_DATA, null);
            }
            // Compares the unmodified OtpBuffer length with the ROM size of the chosen revision.
            if (OtpManager.GetBody(id, revision).RomSizeInByte < this.OtpBuffer.Length)
            {
                return new BinBufferResult(BinBufferErrorCode.BUFFER_OVER_ROMSIZE, null);
            }
            // The modifier is built from this file's buffers; Execute applies the changes and the
            // result is read from its OtpBuffer.
            var otpGen = this.GetOtpModify(id, revision, config);
            otpGen.Execute();
            return new BinBufferResult(otpGen.OtpBuffer);
        }
        public override BinBufferResult GetEvBuffer(EvId id, ChipRevision revision, IConfigData config)
        {
            if (id != EvId.NY9Series)
            {
                return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_CHIP_EV_BOARD_OR_FDB, null);
            }
            // EvBuffer is refreshed from raw data on each call before the null check; missing data
            // is reported with the NO_OTP_DATA code.
            this.SetEvBufferFromRawData();
            if (this.EvBuffer == null)
            {
                return new BinBufferResult(BinBufferErrorCode.NO_OTP_DATA, null);
            }
            var evGen = this.GetEvModify(id, revision, config);
            evGen.Execute();
            return new BinBufferResult(evGen.EvBuffer);
        }
        protected override void SetEvBuffer(ByteBuffer buffer)
        {
            this.EvBuffer = new WordBuffer(buffer);
        }
        public override void SetOtpBuffer(ByteBuffer buffer)
        {
            this.OtpBuffer = new WordBuffer(buffer);
        }
        public override long GetOtpBufferSize
        {
            get
            {
                // Size is the full length of the raw EV data, or 0 when that data is unavailable.
                var rawBin = this.GetRawData(RawDataType.Ev);
                if (rawBin.Ok)
                {
                    return rawBin.Buffer.Length;
                }
                return 0;
            }
        }
        internal bool Convert(AbstractQuanenoRiffNY9TPalTableInfo palTableInfo)
        {
            try
            {
                this.PalBuffer.Add(palTableInfo.RawDataType, new ByteBuffer(palTableInfo.Table));
                return true;
            }
            catch { return false; }
        }

        internal bool Convert(QuanenoRiffNY9TQCodeInformation qCodeInfo)
        {
            try
            {
                // Records the quick coder tool id, adding it only once.
                if (ApplicationIds.Contains(ToolId.QuanenoQuickCoder) == false)
                {
                    ApplicationIds.Add(ToolId.QuanenoQuickCoder);
                }
                // Only pins already in Pins get options, and others are skipped; the stored flag
                // byte is 0 when the value is 0 and 1 otherwise.
                foreach (var outputInitial in qCodeInfo.OutputInitial.Where(outputInitial => Pins.ContainsKey(outputInitial.Key)))
                {
                    (Pins[outputInitial.Key] as Pin).Option.Add(OptionItem.QCode_OutputInitial, outputInitial.Value, (byte)(outputInitial.Value == 0 ? 0 : 1));
                }
                foreach (var direction in qCodeInfo.Direction.Where(direction => Pins.ContainsKey(direction.Key)))
                {
                    (Pins[direction.Key] as Pin).Option.Add(OptionItem.QCode_Direction, direction.Value, (byte)(direction.Value == 0 ? 0 : 1));
                }
                // Only quick-code versions below 2 carry sink types; for later versions, only the
                // config block overload sets them.
                if (qCodeInfo.QCodeInformationVersion < 2)
                {
                    foreach (var outputSinkType in qCodeInfo.OutputSinkType.Where(outputSinkType => Pins.ContainsKey(outputSinkType.Key)))
                    {
                        (Pins[outputSinkType.Key] as Pin).Option.Add(OptionItem.CB_OutputSinkType, outputSinkType.Value, (byte)(outputSinkType.Value == SinkCurrentType.Constant ? 0 : 1));
                    }
                }
                return true;
            }
            catch { return false; }
        }

        internal bool Convert(QuanenoRiffNY9TConfigBlockInfo configBlockInfo)
        {
            try
            {
                // Runs the base conversion first, so a failure there stops before any pin changes;
                // the sink flag is 0 for Constant and 1 otherwise.
                if (base.Convert(configBlockInfo) == false) return false;
                foreach (var outputSinkType in configBlockInfo.OutputSinkType.Where(outputSinkType => Pins.ContainsKey(outputSinkType.Key)))
                {
                    (Pins[outputSinkType.Key] as Pin).Option.Add(OptionItem.CB_OutputSinkType, outputSinkType.Value, (byte)(outputSinkType.Value == SinkCurrentType.Constant ? 0 : 1));
                }
                return true;
            }
            catch { return false; }
        }
    }
}
