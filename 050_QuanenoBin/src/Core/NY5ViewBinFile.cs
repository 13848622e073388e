/*
 * Builds the NY5 view of a bin file: the chip identity, OTP and EV images padded to whole words,
 * and the checks that turn an image into a buffer for a chosen OTP part or EV board. A constructor
 * sets Chip. SetOtpBuffer and SetEvBuffer build the images, and GetOtpBuffer and GetEvBuffer pass
 * them to a modify object whose Execute produces the result. GetOtpBuffer returns an error code
 * before any modify work when the part, the size or an option does not fit. TryGetOption reads
 * firmware version fields from that result, and the Convert methods add option entries from file
 * blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Quaneno.Core;
using Quaneno.Configure.Core;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Tools;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
    internal class NY5ViewBinFile : OTPMicronsViewBinFile
    {
        #region CONSTRUCITON
        /// <summary>
        /// Chip becomes an OTP chip when OtpManager knows the file's chip name, and otherwise a
        /// mask-ROM chip with no series. This overload takes the series from the reader itself; the
        /// one below takes it from BinFileInfo.
        /// </summary>
        internal NY5ViewBinFile(MicronsPastBinFileReader binFileReader)
            : base(binFileReader)
        {
            Chip = OtpManager.GetBody(binFileReader.BinFileInfo.Chip).Id != OtpId.Unknown
                    ? new Chip(OtpManager.GetBody(binFileReader.BinFileInfo.Chip).Id, binFileReader.ChipSeries, binFileReader.BinFileInfo.Chip)
                    : new Chip(MaskRomManager.GetBody(binFileReader.BinFileInfo.Chip).Id, binFileReader.BinFileInfo.Chip, null);
        }

        internal NY5ViewBinFile(BinFileReader binFileReader)
            : base(binFileReader)
        {
            Chip = OtpManager.GetBody(binFileReader.BinFileInfo.Chip).Id != OtpId.Unknown
                    ? new Chip(OtpManager.GetBody(binFileReader.BinFileInfo.Chip).Id, binFileReader.BinFileInfo.ChipSeries, binFileReader.BinFileInfo.Chip)
                    : new Chip(MaskRomManager.GetBody(binFileReader.BinFileInfo.Chip).Id, binFileReader.BinFileInfo.Chip, null);
        }
        #endregion


        public override void SetOtpBuffer(ByteBuffer buffer)
        {
            OtpBuffer = new NY5OtpBuffer(buffer, 32, 0x0000, null);

            // Fills from buffer.Length up to the next multiple of 32 by repeating the last byte
            // pair. A length of 60 gets 4 bytes: indexes 60 and 62 copy byte 58, and indexes 61
            // and 63 copy byte 59.
            if (buffer.Length % 32 != 0)
            {
                long paddedSize = 32 - buffer.Length % 32; //Padding size
                // With an odd length the pair is taken in reverse. For a length of 31, only index
                // 31 is written, and it gets byte 29.
                byte[] lastWord = buffer.Length % 2 == 0 ? new byte[] { buffer[buffer.Length - 2], buffer[buffer.Length - 1] } : new byte[] { buffer[buffer.Length - 1], buffer[buffer.Length - 2] };

                for (long i = buffer.Length; i < buffer.Length + paddedSize; ++i) //Padding
                {
                    OtpBuffer[i] = i % 2 == 0 ? lastWord[0] : lastWord[1];
                }
            }

            // Keeps only the low two bits of the odd byte of each pair from word 0x100 to 0x3FF
            // (bytes 0x201 to 0x7FF), so 0xFF there becomes 0x03. It runs after padding, so any
            // padded bytes in that range are masked too.
            for (var i = 0x0100; i < 0x400; ++i) //JustForFitting NY5BA201C01 SPEEDUP/READBACK PAD Size
            {
                OtpBuffer[i * 2 + 1] &= 0x03;
            }
        }

        public override long GetOtpBufferSize
        {
            get
            {
                BinBufferResult result = GetRawData(RawDataType.Ev);
                // Rounds the raw EV length up to a multiple of 32; 100 bytes gives 128. The size
                // is 0 when the raw data cannot be read.
                return result.Ok ? result.Buffer.Length + (result.Buffer.Length % 32 == 0 ? 0 : 32 - result.Buffer.Length % 32) : 0;
            }
        }

        protected override void SetEvBuffer(ByteBuffer buffer)
        {
            EvBuffer = new WordBuffer(buffer, 32, 0x0000); //Chip limit, do not support exceed 32 words.
            // Applies the same two-bit mask as SetOtpBuffer to the EV image.
            for (var i = 0x0100; i < 0x400; ++i) //JustForFitting NY5BA201C01 SPEEDUP/READBACK PAD Size
            {
                EvBuffer[i * 2 + 1] &= 0x03;
            }
        }

        public override bool IsSupportOtp { get { return true; } }
        public override bool IsSupportRollingCode
        {
            get
            {
                if (OtpBuffer == null) return false;

                // Reads bytes 28 to 31 as a UInt32 in machine byte order. It is true when the
                // value is 0x03FF03FF or zero, and false when there is no OTP image yet.
                return BitConverter.ToUInt32(new byte[] { OtpBuffer[28], OtpBuffer[29], OtpBuffer[30], OtpBuffer[31] }, 0) == 0x03FF03FF
                         || BitConverter.ToUInt32(new byte[] { OtpBuffer[28], OtpBuffer[29], OtpBuffer[30], OtpBuffer[31] }, 0) == 0x00000000;
            }
        }

        #region OverrideMethod
        public override BinBufferResult GetOtpBuffer(OtpId id, ChipRevision revision, IConfigData config)
        {
            // Only ids of the NY5T0xx family pass. The ?? keeps a null description out of this
            // message map.
            if (OtpManager.GetBodies(ChipFamily.NY5T0xx).All(otp => otp.Id != id))
            {
                return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT, new Dictionary<string, string> { { "OTP_ID", ((OtpId)id).GetDescription() ?? "" } });
            }

            if (OtpBuffer == null) return new BinBufferResult(BinBufferErrorCode.NO_OTP_DATA, null);

            Otp body = OtpManager.GetBody(id, revision);

            // An image larger than the target part's ROM is refused before any modify work.
            if (body.RomSizeInByte < OtpBuffer.Length)
                return new BinBufferResult(BinBufferErrorCode.BUFFER_OVER_ROMSIZE, null);

            Option<OscillatorType> oscillatorOption;
            // An INT_EXT oscillator setting is refused on a part without that oscillator function.
            // A missing option passes.
            if (!body.Supports(OtpFunction.Oscillator_Ext_XTAL_Int_XTAL)
                    && TryGetOption(OptionItem.Oscillator, out oscillatorOption)
                    && oscillatorOption.Value == OscillatorType.INT_EXT)
                return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_NEW_FUNCTION, new Dictionary<string, string>
                {
                    { "OTP_ID", ((OtpId)id).GetDescription()},
                    { "OPTION_NAME", "OSC Mode" },
                    { "SELECT_OPTION", oscillatorOption.Value.GetDescription()}
                });

            Option<bool> dacVolumeControlOption;
            Option<VoiceOutputType> voiceOutputOption;
            // Volume control with DAC or PWM-DAC output is refused on parts without QCode support.
            // Other outputs, or a missing option, pass this check.
            if (!body.Supports(OtpFunction.QCode)
                    && TryGetOption(OptionItem.QCode_VolumeControl, out dacVolumeControlOption)
                    && dacVolumeControlOption.Value == true
                    && TryGetOption(OptionItem.QCode_VoiceOutput, out voiceOutputOption))
            {
                if (voiceOutputOption.Value == VoiceOutputType.Dac || voiceOutputOption.Value == VoiceOutputType.Pwm_Dac)
                    return new BinBufferResult(BinBufferErrorCode.BIN_USES_VOLUME_CONTROL_WHEN_DAC_OUTPUT, new Dictionary<string, string>
                    {
                        { "OTP_ID", ((OtpId)id).GetDescription() }
                    });
            }
                
            // A first-generation target is refused when the file's own chip is an OTP part whose
            // body lists 16 pins.
            if (body.Generation == ChipGeneration.GEN_1 && Chip.IsMaskChip == false
                    && OtpManager.GetBody(Chip.OtpPN).PinCount == 16)
                return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_PD3_IS_INPUT, new Dictionary<string, string>
                {
                    { "OTP_ID", ((OtpId)id).GetDescription() }
                });

            absOtpModify modify = GetOtpModify(id, revision, config);

            // Any exception from Execute is returned as OTP_NOT_SUPPORT instead of propagating.
            try
            {
                modify.Execute();
            }
            catch
            {
                return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT, new Dictionary<string, string> { { "OTP_ID", ((OtpId)id).GetDescription() } });
            }

            return new BinBufferResult(modify.OtpBuffer);
        }

        public override bool TryGetOption<T>(OptionItem optionItem, OtpId id, out Option<T> result)
        {
            BinBufferResult bufferResult = GetOtpBuffer(id, new ConfigData(this));
            if (bufferResult.Ok)
            {
                var buffer = bufferResult.Buffer;
                // On second-generation parts each 16-bit word is shifted right by 6 before any
                // field is read; for example, word 0x1FC0 becomes 0x007F.
                if (OtpManager.GetBody(id).Generation == ChipGeneration.GEN_2)
                {
                    for (int i = 0; i < buffer.Length / 2; ++i)
                        ((IWordBuffer)buffer)[i] >>= 6;
                }

                switch (optionItem)
                {
                    case OptionItem.FirmwareVersion_Major:
                        // Major is byte 146, minor is word 71 (bytes 142 and 143), and build is
                        // the low three bits of byte 148. The as cast leaves result null when T
                        // differs from the stored type, yet true is still returned.
                        result = new Option<byte>(buffer[146], (byte)buffer[146]) as Option<T>;
                        return true;
                    case OptionItem.FirmwareVersion_Minor:
                        result = new Option<ushort>((ushort)((IWordBuffer)buffer)[71], ((IWordBuffer)buffer)[71]) as Option<T>;
                        return true;
                    case OptionItem.FirmwareVersion_Build:
                        result = new Option<byte>((byte)(buffer[148] & 7), buffer[148] & 7) as Option<T>;
                        return true;
                    default:
                        break;
                }
            }
            // Reached for every other option, and also whenever the OTP buffer could not be built.
            return base.TryGetOption(optionItem, id, out result);
        }

        public override BinBufferResult GetEvBuffer(EvId id, ChipRevision revision, IConfigData config)
        {
            // Only the EV id whose numeric value is 6 is accepted.
            if ((int)id != 6)
                return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_CHIP_EV_BOARD_OR_FDB);

            if (revision < MinEvRevision)
                return new BinBufferResult(BinBufferErrorCode.BIN_USES_NEW_FUNCTION);
            
            // The EV image is built from raw EV data on first use only. An exception from Execute
            // below is not caught.
            if (EvBuffer == null) SetEvBuffer((ByteBuffer)GetRawData(RawDataType.Ev).Buffer);

            absEvModify evModify = GetEvModify(id, revision, config);

            evModify.Execute();

            return new BinBufferResult(evModify.EvBuffer);
        }

        /// <summary>
        /// The lowest EV revision the file needs. No function of this family is known to need a
        /// later board, so every revision serves.
        /// </summary>
        private ChipRevision MinEvRevision => ChipRevision.A;
        #endregion

        #region ConvertMethod
        internal bool Convert(QuanenoRiffNY5QCodeInformation qCodeInfo)
        {
            try
            {
                // Adds the tool id only once. If an exception occurs, false is returned and
                // changes already made stay in place.
                if (!ApplicationIds.Contains(ToolId.QuanenoIDE_ST))
                    ApplicationIds.Add(ToolId.QuanenoIDE_ST);

                //OptionList add
                Option.Add(OptionItem.QCode_VoiceOutput, qCodeInfo.VoiceOutput, (int)QuanenoRiffNY5QCodeInformation.VoiceOutputTypeConverter.Convert(qCodeInfo.VoiceOutput));
                Option.Add(OptionItem.QCode_VolumeControl, qCodeInfo.DacVolumeControl, qCodeInfo.DacVolumeControl ? 1 : 0);

                return true;
            }
            catch
            {
                return false;
            }
        }

        internal bool Convert(QuanenoRiffNY5ConfigBlockInfo configBlockInfo)
        {
            try
            {
                // Nothing is added if the shared base conversion fails. After that, a true
                // PackageTestMode flag is stored as SwitchType.OFF with raw value 1, and false as
                // ON with 0.
                if (!base.Convert(configBlockInfo))
                    return false;

                //OptionList add
                Option.Add(OptionItem.PackageTestMode, new Option<SwitchType>(configBlockInfo.PackageTestMode ? SwitchType.OFF : SwitchType.ON, configBlockInfo.PackageTestMode ? 1 : 0));
                Option.Add(OptionItem.PackageTestMode_InputPin, new Option<PinType>(configBlockInfo.PackageTestModeInputPin, (int)QuanenoRiffNY5ConfigBlockInfo.PinTypeConverter.Convert(configBlockInfo.PackageTestModeInputPin)));
                Option.Add(OptionItem.PackageTestMode_OutputPin, new Option<PinType>(configBlockInfo.PackageTestModeOutputPin, (int)QuanenoRiffNY5ConfigBlockInfo.PinTypeConverter.Convert(configBlockInfo.PackageTestModeOutputPin)));

                // RecommendedIC is added only when a mask part is named.
                if (configBlockInfo.RecommendMaskPN != MaskRomId.Invalid)
                    Option.Add(OptionItem.RecommendedIC, configBlockInfo.RecommendMaskPN.GetDescription());

                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region PrivateMethod
        private bool IsChipMaskRom(MaskRomId maskRom)
        {
            if(maskRom == Chip.MaskPN)
                return true;
            else
                return false;
        }
        #endregion
    }
}
