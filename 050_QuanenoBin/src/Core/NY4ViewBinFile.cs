/*
 * Holds the contents of a bin file for NY4 chips. It turns raw EV and OTP bytes into word buffers,
 * limiting upper words to 10 bits and padding OTP data to 16-byte blocks. GetOtpBuffer and
 * GetEvBuffer check the target device and the chosen options before running the matching modifier.
 * The Convert overloads fill speech, QCode and package-test data from parsed RIFF chunks, each
 * returning false on any exception. QCode conversion reads Pins, which the speech conversion sets,
 * so it only succeeds once Pins is filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Configure.Core;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Util;
namespace Quaneno.Bin.Core
{
    internal class NY4ViewBinFile : OTPMicronsViewBinFile, IQSpeechBinFile
    {
        internal NY4ViewBinFile(MicronsPastBinFileReader binFileReader)
            : base(binFileReader)
        {
            // A past-format reader always yields a mask-ROM chip.
            Chip = new Chip(MaskRomManager.GetBody(binFileReader.BinFileInfo.Chip).Id, binFileReader.BinFileInfo.Chip);
        }

        internal NY4ViewBinFile(BinFileReader binFileReader)
            : base(binFileReader)
        {
            // The OTP body wins unless its Id is -1; otherwise the chip falls back to the mask-ROM
            // body of the same name.
            Chip = OtpManager.GetBody(binFileReader.BinFileInfo.Chip).Id != (OtpId)(-1) ? new Chip(OtpManager.GetBody(binFileReader.BinFileInfo.Chip).Id, binFileReader.BinFileInfo.ChipSeries, binFileReader.BinFileInfo.Chip) : new Chip(MaskRomManager.GetBody(binFileReader.BinFileInfo.Chip).Id, binFileReader.BinFileInfo.Chip);
        }

        public override void SetOtpBuffer(ByteBuffer buffer)
        {
            OtpBuffer = new NY4OtpBuffer(buffer, 16, 0);
            // Pads up to the next 16-byte boundary with alternating bytes, 0xFF at even offsets
            // and 0x03 at odd ones. For example, a length of 37 fills offsets 37 to 47.
            if (buffer.Length % 16 != 0)
            {
                for (var i = buffer.Length; i < buffer.Length + 16 - buffer.Length % 16; i++)
                {
                    OtpBuffer[i] = (byte)(i % 2 == 0 ? 0xFF : 0x03);
                }
            }

            // Keeps only the low two bits of the odd byte in word slots 256 to 1023 (byte offsets
            // 513 to 2047), so those words hold at most 10 bits.
            for (var i = 256; i < 1024; i++)
            {
                OtpBuffer[i * 2 + 1] &= 0x03;
            }

            // Only mask chips get the mode field written into word 71.
            if (!Chip.IsMaskChip)
            {
                return;
            }
            byte modeValue = 0x03;
            var micronMaskRom = MaskRomManager.GetBody(Chip.MaskPN) as IMicronMaskRom;
            if (micronMaskRom != null)
            {
                // A four-pin mask ROM uses mode 0x02. Larger parts pick the mode from ROM size,
                // and mode 0x03 stays when the mask ROM body is unavailable.
                if (micronMaskRom.Pins.Count == 4)
                {
                    modeValue = 0x02;
                }
                else
                {
                    var tempData = new Dictionary<uint, byte>();
                    tempData.Add(0x00040000, 0x01);
                    tempData.Add(0x00020000, 0x03);
                    modeValue = 0x03;
                    foreach (var item in tempData)
                    {
                        // Compares the last word address against each threshold and takes the
                        // first match. A size of 0x40000 words gives last address 0x3FFFF, which
                        // misses 0x40000 and matches 0x20000, so the mode becomes 0x03.
                        if (micronMaskRom.RomSizeInWord - 1 >= item.Key)
                        {
                            modeValue = item.Value;
                            break;
                        }
                    }
                }
            }
            ((IWordBuffer)OtpBuffer)[71] &= 0xFFCF;
            ((IWordBuffer)OtpBuffer)[71] |= (byte)(modeValue << 4);
        }

        public override long GetOtpBufferSize
        {
            get
            {
                var result = GetRawData(RawDataType.Ev);
                if (!result.Ok)
                {
                    return 0;
                }
                // Rounds the EV raw length up to a multiple of 16, matching the padding in
                // SetOtpBuffer; 37 bytes report 48. A failed raw-data read reports 0.
                return result.Buffer.Length + (result.Buffer.Length % 16 == 0 ? 0 : 16 - result.Buffer.Length % 16);
            }
        }

        protected override void SetEvBuffer(ByteBuffer buffer)
        {
            // Applies the same 10-bit limit as the OTP buffer, but without padding.
            EvBuffer = new WordBuffer(buffer);
            for (var i = 256; i < 1024; i++)
            {
                EvBuffer[i * 2 + 1] &= 0x03;
            }
        }

        public override bool IsSupportOtp => true;

        public override bool IsSupportRollingCode
        {
            get
            {
                if (OtpBuffer == null)
                {
                    return false;
                }
                // Rolling code is allowed only while bytes 28 to 31 read as 0x03FF03FF or as all
                // zero.
                return BitConverter.ToUInt32(new[] { OtpBuffer[28], OtpBuffer[29], OtpBuffer[30], OtpBuffer[31] }, 0) == 0x03FF03FF || BitConverter.ToUInt32(new[] { OtpBuffer[28], OtpBuffer[29], OtpBuffer[30], OtpBuffer[31] }, 0) == 0x00000000;
            }
        }

        public override IEnumerable<T> GetSections<T>()
        {
            // Voice sections come first and mute sections follow. A null mute list is skipped, but
            // VoiceSections must be set.
            var tempList = VoiceSections.OfType<T>().ToList();
            if (MuteSections != null)
            {
                tempList.AddRange(MuteSections.OfType<T>().ToList());
            }
            return tempList;
        }

        public override Dictionary<SentencesModeType, Dictionary<StepTableType, List<T>>> GetSentences<T>()
        {
            // Both modes are always present in the result; Second stays empty when there is no
            // second table.
            var result = new Dictionary<SentencesModeType, Dictionary<StepTableType, List<T>>>() { { SentencesModeType.First, new Dictionary<StepTableType, List<T>>() }, { SentencesModeType.Second, new Dictionary<StepTableType, List<T>>() } };
            foreach (var table in Sentences)
            {
                result[SentencesModeType.First].Add(table.Key, table.Value.OfType<T>().ToList());
            }

            if (Sentences_2nd != null)
            {
                foreach (var table in Sentences_2nd)
                {
                    result[SentencesModeType.Second].Add(table.Key, table.Value.OfType<T>().ToList());
                }
            }
            return result;
        }

        internal bool Convert(QuanenoRiffNY4QSpeechInfo qSpeechInfo)
        {
            try
            {
                // Records the tool once, even when the conversion is repeated.
                if (!ApplicationIds.Contains(ToolId.NQS))
                {
                    ApplicationIds.Add(ToolId.NQS);
                }
                // Fields are assigned one by one, so an exception partway leaves the earlier ones
                // set while the method returns false.
                QSpeechBinFileInfo = qSpeechInfo.BinFileBaseInfo;
                VoiceSections = qSpeechInfo.VoiceSections;
                MuteSections = qSpeechInfo.MuteSections;
                Sentences = qSpeechInfo.Sentences;
                Sentences_2nd = qSpeechInfo.Sentences_2nd;
                Range = qSpeechInfo.Range;
                Range_2nd = qSpeechInfo.Range_2nd;
                Pin_Sentence = qSpeechInfo.Pin_Sentence;
                Pin_Sentence_2nd = qSpeechInfo.Pin_Sentence_2nd;
                POP_Sentence = qSpeechInfo.POP_Sentence;
                POP_Sentence_2nd = qSpeechInfo.POP_Sentence_2nd;
                Option = new MicronsQSpeechOption(qSpeechInfo.ChipSeries).GetOption(qSpeechInfo.OptionData);
                Pins = new MicronsQSpeechPins(qSpeechInfo.ChipSeries).GetOption(qSpeechInfo.PinsData, Option);
                return true;
            }
            catch
            {
                return false;
            }
        }

        internal bool Convert(QuanenoRiffNY4QCodeInformation qCodeInfo)
        {
            try
            {
                if (!ApplicationIds.Contains(ToolId.NQCODE))
                {
                    ApplicationIds.Add(ToolId.NQCODE);
                }
                // Initial levels for pins not already in Pins are ignored. The raw value is 0 for
                // Low and 1 for anything else.
                foreach (var pair in qCodeInfo.OutputInitial.Where(outputInitial => Pins.ContainsKey(outputInitial.Key)))
                {
                    ((Pin)Pins[pair.Key]).Option.Add(OptionItem.QCode_OutputInitial, pair.Value, pair.Value == OutputInitialType.Low ? 0 : 1);
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        #region IQSpeechBinFile members

        public NY3BinFileBaseInfo QSpeechBinFileInfo { get; private set; }
        public List<NY3VoiceSection> VoiceSections { get; private set; }
        public List<MuteSection> MuteSections { get; private set; }
        public Dictionary<StepTableType, List<IStep>> Sentences { get; private set; }
        public Dictionary<StepTableType, List<IStep>> Sentences_2nd { get; private set; }
        public Dictionary<StepTableType, int> Range { get; private set; }
        public Dictionary<StepTableType, int> Range_2nd { get; private set; }
        public Dictionary<PinType, IRange> Pin_Sentence { get; private set; }
        public Dictionary<PinType, IRange> Pin_Sentence_2nd { get; private set; }
        public IRange POP_Sentence { get; private set; }
        public IRange POP_Sentence_2nd { get; private set; }

        #endregion
        public override BinBufferResult GetOtpBuffer(OtpId id, ChipRevision revision, IConfigData config)
        {
            // The OTP id must belong to the NY4 family, and the chip must have a valid mask-ROM
            // body.
            if (OtpManager.GetBodies(ChipFamily.NY4).All(otp => otp.Id != id) || MaskRomManager.GetBody(Chip.ChipName).Id == MaskRomId.Invalid)
            {
                return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT, new Dictionary<string, string> { { "OTP_ID", id.GetDescription() ?? "" } });
            }

            if (OtpBuffer == null)
            {
                return new BinBufferResult(BinBufferErrorCode.NO_OTP_DATA);
            }


            var currentOtp = OtpManager.GetBody(id, revision);
            // The generated buffer must fit into the target's ROM.
            if (currentOtp.RomSizeInByte < OtpBuffer.Length)
            {
                return new BinBufferResult(BinBufferErrorCode.BUFFER_OVER_ROMSIZE);
            }
            // Older generations cannot use these three switches. The first one found switched on
            // is reported and generation stops.
            if (currentOtp.Generation != ChipGeneration.NY4P)
            {
                foreach (var item in new[] { OptionItem.LVD, OptionItem.VolumeControl, OptionItem.Bit10PWMQuality })
                {
                    Option<SwitchType> option;
                    if (TryGetOption(item, out option) && option.Value == SwitchType.On)
                    {
                        return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_NEW_FUNCTION, new Dictionary<string, string> { { "OTP_ID", id.GetDescription() }, { "OPTION_NAME", item.GetDescription() }, { "SELECT_OPTION", option.Value.GetDescription() } });
                    }
                }
            }

            // Large PWM current requires a mask ROM that supports the expanded system.
            if (!MaskRomManager.GetBody(Chip.ChipName).Supports(HardwareFunction.ExpandedSystem))
            {
                Option<PWMTypes> pwmType;
                if (TryGetOption(OptionItem.PWM, out pwmType) && pwmType.Value == PWMTypes.Large)
                {
                    return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_NEW_FUNCTION, new Dictionary<string, string> { { "OTP_ID", id.GetDescription() }, { "OPTION_NAME", "PWM Current" }, { "SELECT_OPTION", pwmType.Value.GetDescription() } });
                }
            }

            // Modification runs only after every check has passed, and its buffer is what the
            // caller gets.
            var otpModify = GetOtpModify(id, revision, config);
            otpModify.Execute();
            return new BinBufferResult(otpModify.OtpBuffer);
        }

        public override bool TryGetOption<T>(OptionItem optionItem, OtpId id, out Option<T> result)
        {
            // Reads the three assembler options straight from the generated OTP bytes: bit 4 of
            // byte 142, the low nibble of byte 144, and the low five bits of byte 148. Any other
            // item, or a failed build, goes to the base lookup.
            var otp = GetOtpBuffer(id, new ConfigData(this));
            if (otp.Ok)
            {
                switch (optionItem)
                {
                    case OptionItem.Nyasm_PWM:
                        result = new Option<byte>((byte)(otp.Buffer[142] & 0x10), otp.Buffer[142] & 0x10) as Option<T>;
                        return true;
                    case OptionItem.Nyasm_LVR:
                        result = new Option<byte>((byte)(otp.Buffer[144] & 0x0F), otp.Buffer[144] & 0x0F) as Option<T>;
                        return true;
                    case OptionItem.Nyasm_Oregop:
                        result = new Option<byte>((byte)(otp.Buffer[148] & 0x1F), otp.Buffer[148] & 0x1F) as Option<T>;
                        return true;
                }
            }
            return base.TryGetOption(optionItem, id, out result);
        }

        public override BinBufferResult GetEvBuffer(EvId id, ChipRevision revision, IConfigData config)
        {
            // NQEV5 is the only EV board accepted.
            if (id != EvId.NQEV5)
            {
                return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_CHIP_EV_BOARD_OR_FDB);
            }

            // Builds the EV buffer from raw EV data on first use, so later calls reuse it.
            if (EvBuffer == null)
            {
                SetEvBuffer((ByteBuffer)GetRawData(RawDataType.Ev).Buffer);
            }
            var evModify = GetEvModify(id, revision, config);
            evModify.Execute();

            return new BinBufferResult(evModify.EvBuffer);
        }

        internal bool Convert(QuanenoRiffNY4ConfigBlockInfo configBlockInfo)
        {
            try
            {
                // The shared configuration fields must convert first, because the package-test
                // options are added to the Option set filled there.
                if (!base.Convert(configBlockInfo))
                {
                    return false;
                }
                //Package Test
                Option.Add(OptionItem.Package_Test_Mode, new Option<SwitchType>(configBlockInfo.PackageTestMode ? SwitchType.On : SwitchType.Off, !configBlockInfo.PackageTestMode ? 0 : 1));
                // The raw value of each pin option is its pin number after conversion, while the
                // typed value keeps the PinType.
                Option.Add(OptionItem.Package_Test_Input_Pin, new Option<PinType>(configBlockInfo.PackageTestModeInputPin, (uint)QuanenoRiffAbstractConfigBlockInfo.PinTypeConverter.Convert(configBlockInfo.PackageTestModeInputPin)));
                Option.Add(OptionItem.Package_Test_Output_Pin, new Option<PinType>(configBlockInfo.PackageTestModeOutputPin, (uint)QuanenoRiffAbstractConfigBlockInfo.PinTypeConverter.Convert(configBlockInfo.PackageTestModeOutputPin)));
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
