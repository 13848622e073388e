/*
 * Shared view for NY3 chips that builds the EV and OTP images to be written. Each constructor
 * resolves the chip from the OTP table, or else from the mask ROM table; the past-format
 * constructor also registers the raw EV data and, when present, the OTP data. GetEvBuffer and
 * GetOtpBuffer check the request's id, revision and size, run the matching modify step and return
 * its buffer. For OTP, that buffer must then pass a chain of checks. Subclasses steer the checks
 * through virtual flags and the play-speed addresses.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
    internal abstract partial class NY3BViewBinFile : NY3BaseViewBinFile, IOtpBinFile
    {
        /// <summary>
        /// Cached OTP image, filled on the first read of OtpBuffer or by SetOtpBuffer.
        /// </summary>
        private ByteBuffer _otpBuffer;
        public ByteBuffer OtpBuffer
        {
            get
            {
                // A failed raw read leaves the cache null, so the next access tries again.
                if (_otpBuffer == null)
                {
                    BinBufferResult result = GetRawData(RawDataType.Otp);
                    if (!result.Ok) return null;
                    SetOtpBuffer((ByteBuffer)result.Buffer);
                }
                return _otpBuffer;
            }
            private set { _otpBuffer = value; }
        }

        /// <summary>
        /// For past-format readers, the file info, limits, chip, converted options, version and raw
        /// data all come from the reader.
        /// </summary>
        protected NY3BViewBinFile(absNY3PastBinFileReader binFileReader)
            : base(binFileReader)
        {
            BinFileInfo = binFileReader.BinFileInfo;
            LimitInfo = binFileReader.LimitInfo;
            // The chip is built from the OTP table when the chip name is known there; otherwise it
            // comes from the mask ROM table, together with the whole file info.
            Chip = OtpManager.GetBody(binFileReader.BinFileInfo.Chip).Id != OtpId.Unknown ?
                   new Chip(OtpManager.GetBody(binFileReader.BinFileInfo.Chip).Id, binFileReader.BinFileInfo.ChipSeries, binFileReader.BinFileInfo.Chip) :
                   new Chip(MaskRomManager.GetBody(binFileReader.BinFileInfo.Chip).Id, binFileReader.BinFileInfo.Chip, binFileReader.BinFileInfo);
            Convert(binFileReader);
            ApplicationVersion = binFileReader.ProductVersion;

            // EV data is always registered, but OTP data only when the reader has it. Without it
            // OtpBuffer stays null and GetOtpBuffer reports NO_OTP_DATA.
            RawDatas.Add(RawDataType.Ev, new ByteBuffer(binFileReader.EvData));
            if (binFileReader.OtpData != null)
            {
                RawDatas.Add(RawDataType.Otp, new ByteBuffer(binFileReader.OtpData));
            }
        }

        /// <summary>
        /// With this reader only the chip is set here; raw data is left to the base.
        /// </summary>
        protected NY3BViewBinFile(BinFileReader binFileReader)
            : base(binFileReader)
        {
            Chip = OtpManager.GetBody(binFileReader.BinFileInfo.Chip).Id != OtpId.Unknown ?
                   new Chip(OtpManager.GetBody(binFileReader.BinFileInfo.Chip).Id, binFileReader.BinFileInfo.ChipSeries, binFileReader.BinFileInfo.Chip) :
                   new Chip(MaskRomManager.GetBody(binFileReader.BinFileInfo.Chip).Id, binFileReader.BinFileInfo.Chip, binFileReader.BinFileInfo);
        }

        public override BinBufferResult GetEvBuffer(EvId id, ChipRevision revision, IConfigData config)
        {
            if (id != EvId.EV) return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_CHIP_EV_BOARD_OR_FDB);
            // The buffer is set only when the raw EV data can be read, so the null check after it
            // catches a missing EV image.
            SetEvBufferFromRawData();
            if (EvBuffer == null) return new BinBufferResult(BinBufferErrorCode.NO_OTP_DATA);
            // The play-speed bytes must match the revision. Before RevC they must all still read
            // 0xFF; from RevC on, at least one must differ. For example, an image whose first
            // play-speed byte is 0x03 is refused on RevB with the old-FDB code. NewPlaySpeed reads
            // EvBuffer, so this must follow the null check.
            if (revision < ChipRevision.RevC && NewPlaySpeed) return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_CHIP_NY3PB_COB_OLD_FDB);
            if (revision >= ChipRevision.RevC && !NewPlaySpeed) return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_CHIP_NY3PB_COB_NEW_FDB);

            absEvModify modify = GetEvModify(id, revision, config);
            modify.Execute();

            return new BinBufferResult(modify.EvBuffer);
        }

        /// <summary>
        /// Accepts the bodies of the chip's family; the modified image then has to pass the
        /// mode-switch, fourth- and fifth-generation checks, and the first failure is returned.
        /// </summary>
        public override BinBufferResult GetOtpBuffer(OtpId id, ChipRevision revision, IConfigData config)
        {
            // The id must name a body of the chip's family. An id with no description is reported
            // as an empty string.
            if (OtpManager.GetBodies(Chip.ChipFamily).All(otp => otp.Id != id))
                return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT, new Dictionary<string, string> { { "OTP_ID", id.GetDescription() ?? "" } });
            if (OtpBuffer == null) return new BinBufferResult(BinBufferErrorCode.NO_OTP_DATA);
            Otp body = OtpManager.GetBody(id, revision);
            // The image may fill the revision's ROM exactly but may not exceed it.
            if (body.RomSizeInByte < OtpBuffer.Length)
                return new BinBufferResult(BinBufferErrorCode.BUFFER_OVER_ROMSIZE);

            absOtpModify modify = GetOtpModify(id, revision, config);
            modify.Execute();

            // The checks read the modified image. The mode-switch trigger bits are the exception:
            // they come from the unmodified OtpBuffer.
            BinBufferResult result = VerifiyModeSwitch(modify);
            if (!result.Ok) return result;
            result = VerifiyFourthBodyFunction(modify, body);
            if (!result.Ok) return result;
            return VerifiyFifthBodyFunction(modify, body);
        }

        public void SetOtpBuffer(ByteBuffer buffer)
        {
            // Every stored OTP image goes through this wrapper, including the one the getter loads
            // lazily.
            OtpBuffer = new NY3BOtpBuffer(buffer, 16, 0xFF);
        }

        public long GetOtpBufferSize
        {
            get
            {
                BinBufferResult rawOtpBufferResult = GetRawData(RawDataType.Otp);
                // Gives the raw OTP length rounded up to a multiple of 16, or 0 when the raw data
                // can't be read. For example, 100 bytes give 100 + (16 - 4) = 112, and 32 bytes
                // stay 32. It reads the raw data each time, not the cached buffer.
                return rawOtpBufferResult.Ok ? rawOtpBufferResult.Buffer.Length + (rawOtpBufferResult.Buffer.Length % 16 == 0 ? 0 : 16 - (rawOtpBufferResult.Buffer.Length % 16)) : 0;
            }
        }

        internal bool NewPlaySpeed
        {
            // True when any play-speed byte in the EV image is not 0xFF; EvBuffer must already be
            // loaded.
            get { return PlaySpeedAddress.Any(address => EvBuffer[address] != 0xFF); }
        }

        /// <summary>
        /// Defaults for the checks: no mode-switch check, IO1 check on and OKY2 check off.
        /// Subclasses override them.
        /// </summary>
        protected virtual bool VerifiyMinBody { get { return false; } }

        protected virtual bool VerifiyUseIO1 { get { return true; } }

        protected virtual bool VerifiyUseOKY2 { get { return false; } }

        protected virtual int[] PlaySpeedAddress { get { return new[] { 0x211E, 0x211F }; } }

        protected BinBufferResult VerifiyModeSwitch(absOtpModify modify)
        {
            // Applies only when VerifiyMinBody is on, raw byte 0x200 has bit 0x20 set and raw byte
            // 0x202 has bit 0x10 clear. The modified image must then pass VerifyDataArray for 00
            // 08 at both 0xFE and 0x1FE and for the eight-byte run at 0x1000. Any failure returns
            // NOT_MATCH_OTP_OLD_BIN_FILE.
            if (VerifiyMinBody && ((OtpBuffer[0x200] & 0x20) != 0 && (OtpBuffer[0x202] & 0x10) == 0) &&
                (new[] { 0xFE, 0x1FE }.Any(startAddress => !VerifyDataArray(modify.OtpBuffer, startAddress, new byte[] { 0x00, 0x08 })) ||
                 !VerifyDataArray(modify.OtpBuffer, 0x1000, 0x1F, 0x1F, 0x1F, 0x1F, 0x1B, 0x1F, 0x1F, 0x17))) return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_OTP_OLD_BIN_FILE);

            return new BinBufferResult(modify.OtpBuffer);
        }

        /// <summary>
        /// Table-random check of the image for the target body. No rule that refuses a body is
        /// known for it, so the modified image is passed on.
        /// </summary>
        protected BinBufferResult VerifiyTableRandom(absOtpModify modify, OtpId id)
        {
            return new BinBufferResult(modify.OtpBuffer);
        }

        /// <summary>
        /// Small-body check of the image for the target body. No rule that refuses a body is known
        /// for it beyond the ROM size check made before, so the modified image is passed on.
        /// </summary>
        protected BinBufferResult VerifiySmallBody(absOtpModify modify, OtpId id)
        {
            return new BinBufferResult(modify.OtpBuffer);
        }

        protected BinBufferResult VerifiyFourthBodyFunction(absOtpModify modify, Otp body)
        {
            if (body.Generation == ChipGeneration.Fourth)
            {
                // Only fourth-generation bodies are checked. Bit 2 of modified byte 0x205 fails
                // only while VerifiyUseIO1 holds, and bit 2 of byte 0x206 always fails. Error
                // messages name the family body chosen by DisplayBody.
                if (((modify.OtpBuffer[0x205] >> 2) & 1) == 1 && VerifiyUseIO1)
                    return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_IO1_OR_IO3_IS_INPUT, new Dictionary<string, string> { { "OTP_ID", DisplayBody(body.Id).GetDescription() } });
                if (((modify.OtpBuffer[0x206] >> 2) & 1) == 1)
                    return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_IO1_OR_IO3_IS_INPUT, new Dictionary<string, string> { { "OTP_ID", DisplayBody(body.Id).GetDescription() } });

                foreach (OptionItem optionItem in new[] { OptionItem.ModeSwitch })
                {
                    Option<SwitchType> option;
                    // A ModeSwitch option that exists and is Disabled is refused; a missing option
                    // passes.
                    if (TryGetOption(optionItem, out option) && option.Value == SwitchType.Disabled)
                        return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_NEW_FUNCTION, new Dictionary<string, string> { { "OTP_ID", DisplayBody(body.Id).GetDescription() }, { "OPTION_NAME", optionItem.GetDescription() }, { "SELECT_OPTION", option.Value.GetDescription() } });
                }
            }

            return new BinBufferResult(modify.OtpBuffer);
        }

        protected BinBufferResult VerifiyFifthBodyFunction(absOtpModify modify, Otp body)
        {
            if (body.Generation == ChipGeneration.Fifth)
            {
                // Only fifth-generation bodies are checked here. A body with fewer than three pins
                // fails when the view checks OKY2.
                if (body.PinCount < 3 && VerifiyUseOKY2)
                    return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_OKY2_IS_INPUT, new Dictionary<string, string> { { "OTP_ID", DisplayBody(body.Id).GetDescription() } });

                foreach (KeyValuePair<PinType, IOption> option in Pins)
                {
                    Option<SinkCurrentType> sinkCurrentOption;
                    // Each pin that has a sink-current option must use Normal or Large, and pins
                    // without one are skipped. The first other value is reported with " Sink"
                    // appended.
                    if (option.Value.TryGetOption(OptionItem.SinkCurrent, out sinkCurrentOption) && new[] { SinkCurrentType.Normal, SinkCurrentType.Large }.All(item => item != sinkCurrentOption.Value))
                        return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_NEW_FUNCTION_PIN, new Dictionary<string, string> { { "OTP_ID", DisplayBody(body.Id).GetDescription() }, { "PIN_NAME", option.Key.GetDescription() }, { "SELECT_OPTION", sinkCurrentOption.Value.GetDescription() + " Sink" } });
                }

                Option<PWMTypes> pwmOption;
                // Any PWM setting other than Disabled fails; a missing PWM option passes.
                if (TryGetOption(OptionItem.PWM, out pwmOption) && pwmOption.Value != PWMTypes.Disabled)
                    return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_NEW_FUNCTION, new Dictionary<string, string> { { "OTP_ID", DisplayBody(body.Id).GetDescription() }, { "OPTION_NAME", OptionItem.PWM.GetDescription() }, { "SELECT_OPTION", pwmOption.Value.GetDescription() } });
            }

            return new BinBufferResult(modify.OtpBuffer);
        }

        //내부 파일의 OTP 지원 여부를 Application에서 결정하지 못하도록       
        private OtpId DisplayBody(OtpId otpId)
        {
            Otp beSupport = OtpManager.GetBody(otpId);
            // Returns the first family body with the same generation and ROM size as the requested
            // one, or the given id when none matches.
            foreach (Otp body in OtpManager.GetBodies(Chip.ChipFamily))
            {
                if (body.Generation == beSupport.Generation && body.RomSizeInByte == beSupport.RomSizeInByte)
                {
                    return body.Id;
                }
            }

            return otpId;
        }
    }
}
