/*
 * Parses one kind of older voice bin file into per-step, per-section and per-pin data, and derives
 * ROM usage figures from that data. ReadInformationBlock reads the section and step counts first,
 * then each field for all entries in turn. It then pads section sizes to the mask body's
 * alignments and works out used and recommended ROM from the sections and from the OTP data.
 * SpecialOptionSetting runs afterwards: it splits the steps into sentences using flag bits in
 * EvData and publishes the computed values as options. GetCheckSum, Frequency and the
 * index-to-value helpers are read by the base class and by the parse.
 */
namespace Quaneno.Bin.Core
{
    using Quaneno.Bin.Core.Options;
    using Quaneno.Bin.Factory;
    using Quaneno.Bin.Map;
    using Quaneno.Core;
    using Quaneno.Util;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// 語音啟動過舊 Bin 檔解析類別
    /// </summary>
    internal sealed class NY3CAPastBinFileReader : absNY3PastBinFileReader
    {
        /// <summary>
        /// Voice Data 區塊大小
        /// </summary>
        private uint VoiceDataSize { get; set; }

        /// <summary>
        /// 語音啟動過舊 Bin 檔解析類別
        /// </summary>
        /// <param name="fileName">bin 檔名</param>
        public NY3CAPastBinFileReader(string fileName)
            : this(File.OpenRead(fileName))
        {

        }

        /// <summary>
        /// 語音啟動過舊 Bin 檔解析類別
        /// </summary>
        /// <param name="inStream">bin 檔資料流</param>
        /// <param name="information">bin：inStream + information</param>
        internal NY3CAPastBinFileReader(Stream inStream, Tuple<BinFileLimitInfo, uint, long> information = null)
            : base(inStream, information)
        {

        }

        /// <summary>
        /// 頻率(Hz)
        /// </summary>
        protected override double Frequency
        {
            get
            {
                // Uses the play speed of the last step in the OKY1 table, so at least one step
                // must have been read; with an empty list the index Count - 1 is -1 and the list
                // indexer throws.
                return ((NY3BaseStep)Sentences[StepTableType.OKY1][Sentences[StepTableType.OKY1].Count - 1]).PlaySpeed;
            }
        }

        /// <summary>
        /// Adds up every byte from offset 0 up to the stored code checksum position, except the
        /// four bytes at 0x2200 through 0x2203. It returns the low 24 bits as six uppercase hex
        /// digits; for example, a sum of 0x1234567 gives "234567".
        /// </summary>
        protected override string GetCheckSum()
        {
            // Saves the stream position and restores it afterwards, so the checksum can be
            // computed in the middle of a parse without moving the reader.
            long tempPosition = this.BinaryReader.BaseStream.Position;

            // The end of the byte range to sum is a 4-byte value stored 32 bytes before the end of
            // the stream (Length - 40 + 8). If that value is zero or negative, no bytes are summed
            // and the result is "000000".
            int codeChecksumPos = this.ReadInt32(this.BinaryReader.BaseStream.Length - 40 + 8, 4);

            uint sum = 0;
            this.BinaryReader.BaseStream.Position = 0;
            for (int i = 0; i < codeChecksumPos; i++)
            {
                byte data = this.BinaryReader.ReadByte();
                // The four excluded offsets are skipped, so the bytes stored there have no effect
                // on the sum.
                if (i < 0x2200 || i > 0x2203)
                {
                    sum += data;
                }
            }

            this.BinaryReader.BaseStream.Position = tempPosition;

            // The uint sum wraps on overflow, but only its low 24 bits are kept, so the formatted
            // result is always six digits.
            return string.Format("{0:X6}", sum & 0xFFFFFF);
        }

        /// <summary>
        /// 讀取檔案的資訊區塊
        /// </summary>
        protected override void ReadInformationBlock()
        {
            // Gets the play-speed-fast option from EvData: a stored 0 means Normal and 1 means
            // Fast. Its value decides which speed table PlaySpeedIndexToPlaySpeed uses, so it must
            // be read before any speed byte is converted.
            Option<PlaySpeedFastType> playSpeedFastTypeOption = (Option<PlaySpeedFastType>)new Register<PlaySpeedFastType>(PlaySpeedFastType.Normal, new Dictionary<int, PlaySpeedFastType>() { { 0, PlaySpeedFastType.Normal }, { 1, PlaySpeedFastType.Fast } },
                8462, 6, 1).GetOption(this.EvData, this.ChipSeries, OptionItem.PlaySpeedFast);

            // Only the primary tables are filled with one entry per step table type of the chip
            // series; the _2nd dictionaries are left empty here.
            this.Sentences = new Dictionary<StepTableType, List<IStep>>();
            this.Sentences_2nd = new Dictionary<StepTableType, List<IStep>>();

            this.Range = new Dictionary<StepTableType, int>();
            this.Range_2nd = new Dictionary<StepTableType, int>();

            foreach (StepTableType stepTableType in ChipSeriesFactory.StepTableTypes(this.ChipSeries))
            {
                this.Sentences.Add(stepTableType, new List<IStep>());

                // A range of -1 marks a step table whose range has not been set.
                this.Range.Add(stepTableType, -1);
            }

            this.Pin_Sentence = new Dictionary<PinType, IRange>();
            this.Pin_Sentence_2nd = new Dictionary<PinType, IRange>();

            foreach (PinType pin in ChipSeriesFactory.PinTypes(this.ChipSeries))
            {
                this.Pin_Sentence.Add(pin, new NYRange());
            }

            byte voiceSectionCount;
            byte muteSectionCount;
            ushort stepCount;

            // 讀取 Voice Section 筆數
            voiceSectionCount = this.ReadByte(0, false);

            this.VoiceSections = new List<NY3VoiceSection>();

            for (int i = 0; i < voiceSectionCount; i++)
            {
                this.VoiceSections.Add(new NY3VoiceSection());
            }

            // 讀取 Mute Section 筆數
            muteSectionCount = this.ReadByte(0, false);

            this.MuteSections = new List<MuteSection>();

            for (int i = 0; i < muteSectionCount; i++)
            {
                this.MuteSections.Add(new MuteSection());
            }

            // 讀取 Step 筆數
            stepCount = this.ReadUInt16();

            for (int i = 0; i < stepCount; i++)
            {
                // Steps are created as NY3CAStep here, so the later Cast<NY3CAStep> calls and the
                // casts in SpecialOptionSetting succeed.
                this.Sentences[StepTableType.OKY1].Add(new NY3CAStep());
            }

            foreach (NY3VoiceSection voiceSection in this.VoiceSections)
            {
                voiceSection.FileName = this.ReadString(0, false);
            }

            foreach (NY3VoiceSection voiceSection in this.VoiceSections)
            {
                voiceSection.RomSize = this.ReadUInt32(3);
            }

            foreach (NY3VoiceSection voiceSection in this.VoiceSections)
            {
                // BaseMute is stored as a 3-byte value but kept as a byte, so only its low 8 bits
                // are used.
                voiceSection.BaseMute = (byte)this.ReadUInt32(3);
            }

            foreach (NY3VoiceSection voiceSection in this.VoiceSections)
            {
                voiceSection.SourceLength = this.ReadUInt32(3);
            }

            foreach (NY3VoiceSection voiceSection in this.VoiceSections)
            {
                // Play speed indexes are turned into values straight away, using the fast or
                // normal table picked by the option read above.
                voiceSection.PlaySpeed = this.PlaySpeedIndexToPlaySpeed(this.ReadByte(0, false), playSpeedFastTypeOption.Value);
            }

            foreach (NY3VoiceSection voiceSection in this.VoiceSections)
            {
                voiceSection.SampleRate = this.SampleRateStringToSampleRate(this.ReadString(0, false));
            }

            foreach (NY3VoiceSection voiceSection in this.VoiceSections)
            {
                voiceSection.Factor = this.FactorIndexToFactorString(this.ReadByte(0, false));
            }

            // This 3-byte value is read and discarded, so that VoiceDataSize is taken from the
            // field that follows it.
            this.ReadUInt32(3);
            this.VoiceDataSize = this.ReadUInt32(3);

            foreach (MuteSection muteSection in this.MuteSections)
            {
                muteSection.MuteLength = this.ReadUInt32(3);
            }

            foreach (MuteSection muteSection in this.MuteSections)
            {
                muteSection.PlaySpeed = this.PlaySpeedIndexToPlaySpeed(this.ReadByte(0, false), playSpeedFastTypeOption.Value);
            }

            foreach (NY3CAStep step in this.Sentences[StepTableType.OKY1].Cast<NY3CAStep>())
            {
                // Each step's section reference is a string such as "V3" or "M12", decoded by
                // SetSection.
                this.SetSection(step, this.ReadString(0, false));
            }

            foreach (NY3CAStep step in this.Sentences[StepTableType.OKY1].Cast<NY3CAStep>())
            {
                step.PlaySpeed = this.PlaySpeedIndexToPlaySpeed(this.ReadByte(0, false), playSpeedFastTypeOption.Value);
            }

            foreach (NY3CAStep step in this.Sentences[StepTableType.OKY1].Cast<NY3CAStep>())
            {
                // IO1 and IO2 strings come in pairs for each step, so the two reads must stay
                // together inside one loop.
                step.OutputSignal[PinType.IO1] = this.ReadString(0, false).Trim();
                step.OutputSignal[PinType.IO2] = this.ReadString(0, false).Trim();
            }

            foreach (KeyValuePair<PinType, IRange> pin_Sentence in this.Pin_Sentence)
            {
                ((NYRange)pin_Sentence.Value).Range = this.ReadByte(0, false) - 1;

                // The stored byte is one more than the range. A stored 0xFF becomes 0xFE after the
                // subtraction, and that result is mapped to -1, meaning no range.
                if (((NYRange)pin_Sentence.Value).Range == 0xFE)
                {
                    ((NYRange)pin_Sentence.Value).Range = -1;
                }
            }

            // A mask chip uses its own mask part number. Any other chip uses the mask recommended
            // for the series, and the alignments below come from that mask's body.
            MaskRomId maskRomId = this.Chip.IsMaskChip ? this.Chip.MaskPN : BinFileManager.RecommendedMask(this.ChipSeries, this.GetMaskBodyId, false);

            int voiceLengthAlignment = MaskRomManager.GetBody(maskRomId).VoiceLengthAlignment;
            int voiceAlignment = MaskRomManager.GetBody(maskRomId).VoiceAlignment;

            long recommendedUsedRom = 0x00;

            // Worked example with voice length alignment 64 and voice alignment 256: a RomSize of
            // 1000 leaves 1000 % 64 = 40, so BaseMute becomes 24 and RomSize 1024. TestJumpRomSize
            // is 1024, and JumpRomSize is 1024 plus MuteLength. 1024 is already a multiple of 256,
            // so SectionRomCount is 4.
            foreach (NY3VoiceSection voiceSection in this.VoiceSections)
            {
                if (voiceSection.RomSize % voiceLengthAlignment != 0)
                {
                    voiceSection.BaseMute = (byte)(voiceLengthAlignment - voiceSection.RomSize % voiceLengthAlignment);
                }

                // When RomSize is already aligned, BaseMute keeps the value read from the file and
                // is still added here.
                voiceSection.RomSize += voiceSection.BaseMute;

                voiceSection.TestJumpRomSize = voiceSection.RomSize;
                voiceSection.JumpRomSize = voiceSection.RomSize + voiceSection.MuteLength;

                if (voiceSection.RomSize % voiceAlignment != 0)
                {
                    // Rounds up to the next multiple of voiceAlignment; for example, 1100 with
                    // alignment 256 gains 180 and becomes 1280, giving a SectionRomCount of 5.
                    voiceSection.RomSize += voiceAlignment - voiceSection.RomSize % voiceAlignment;
                }

                voiceSection.SectionRomCount = voiceSection.RomSize / voiceAlignment;

                recommendedUsedRom += voiceSection.RomSize;
            }

            // The OTP figure is twice the OTP data length, and zero when there is no OTP data.
            long otpLength = (this.OtpData == null || this.OtpData.Length == 0) ? 0x00 : this.OtpData.Length * 0x02;

            if (otpLength != 0x00)
            {
                if (this.NY3P010AOtpData != null && this.NY3P010AOtpData.Length != 0 && OtpManager.GetBody(OtpId.P010A).RomSizeInByte >= this.NY3P010AOtpData.Length)
                {
                    // Applies when P010A data is present and fits in the P010A ROM size. For
                    // example, 4096 bytes of P010A data with 10 steps gives 8192 - 1032 - 160 =
                    // 7000.
                    otpLength = this.NY3P010AOtpData.Length * 0x02 - 1032 - stepCount * 0x10;
                }
                else
                {
                    Otp[] otps = OtpManager.GetBodies(ChipFamily.Talkon);

                    // Orders the Talkon OTP bodies by ascending ROM size.
                    Array.Sort(otps, (Otp opt1, Otp opt2) => { return opt1.RomSizeInByte - opt2.RomSizeInByte; });

                    long temp = otpLength / 0x02;

                    // If any Talkon OTP other than P010A can hold half the OTP figure, 8512 * 2 =
                    // 17024 is subtracted from the figure.
                    if (otps.Where(otp => otp.Id != OtpId.P010A).Any(otp => otp.RomSizeInByte >= temp))
                    {
                        otpLength -= 8512 * 2;
                    }
                }
            }

            // The two sources swap roles by chip type. For a mask chip, the aligned section total
            // is the used ROM and the OTP figure is the recommendation; for other chips, it is the
            // other way round.
            this.QSpeechBinFileInfo = new NY3BinFileBaseInfo()
            {
                UsedRom = this.Chip.IsMaskChip ? recommendedUsedRom : otpLength,
                RecommendedUsedRom = this.Chip.IsMaskChip ? otpLength : recommendedUsedRom,
            };
        }

        /// <summary>
        /// 特別選項處理程序
        /// </summary>
        protected override void SpecialOptionSetting()
        {
            // The frequency option is set before the sentence split that follows.
            this.SetFrequencyOption();

            foreach (KeyValuePair<StepTableType, List<IStep>> stepTable in this.Sentences)
            {
                int sentence = 0;

                // i counts step slots in EvData, and shift counts padding slots that have no step,
                // so the list index is i - shift. Because the loop bound grows with shift, every
                // step is still visited.
                for (int i = 0, shift = 0; i < stepTable.Value.Count + shift; i++)
                {
                    NY3CAStep step = (NY3CAStep)stepTable.Value[i - shift];
                
                    // Sentence numbers start at 1. A step is numbered before the counter moves on,
                    // so an end step belongs to the sentence it closes.
                    step.Sentence = sentence + 1;

                    // Each slot takes 4 EvData bytes starting at offset 35, and bit 3 of the
                    // slot's byte marks the end of a sentence.
                    if (((this.EvData[i * 4 + 35] >> 3) & 0x01) == 0x01)
                    {
                        sentence++;

                        step.IsEnd = true;

                        // After an end at an even slot, i moves on to the next odd slot, so the
                        // next sentence starts at an even slot. For example, if the step at slot 0
                        // ends a sentence, slot 1 is skipped and the next step is read at slot 2
                        // with shift 1. An end at an odd slot skips nothing.
                        while ((i + 1) % 2 != 0x00)
                        {
                            i++;

                            shift++;
                        }
                    }
                    else
                    {
                        // The flag is written for every step, so a value from an earlier parse
                        // never remains.
                        step.IsEnd = false;
                    }
                }
            }

            ((Pin)this.BaseViewBinFile.Pins[PinType.OKY1]).SetRange((this.EvData[0x2109] >> 3) & 0x1F, SentencesModeType.First);

            // Copies the ranges read from the file only to pins that the view file actually has;
            // other pins are ignored.
            foreach (KeyValuePair<PinType, IRange> pin_sentence in QSpeechBinFile.Pin_Sentence.Where(pin_Sentence => this.BaseViewBinFile.Pins.ContainsKey(pin_Sentence.Key)))
            {
                ((Pin)this.BaseViewBinFile.Pins[pin_sentence.Key]).SetRange(pin_sentence.Value, SentencesModeType.First);
            }

            // Used and recommended ROM are published in hex, with the same value given as both the
            // option value and its raw value.
            this.BaseViewBinFile.Option.Add<long>(OptionItem.UsedRom, QSpeechBinFile.QSpeechBinFileInfo.UsedRom, QSpeechBinFile.QSpeechBinFileInfo.UsedRom, "{0:X}");
            this.BaseViewBinFile.Option.Add<long>(OptionItem.RecommendedUsedRom, QSpeechBinFile.QSpeechBinFileInfo.RecommendedUsedRom, QSpeechBinFile.QSpeechBinFileInfo.RecommendedUsedRom, "{0:X}");
            this.BaseViewBinFile.Option.Add<int>(OptionItem.MaxSentenceCount, this.MaxSentenceCount, this.MaxSentenceCount);

            this.BaseViewBinFile.Option.Add<uint>(OptionItem.VoiceDataSize, this.VoiceDataSize, this.VoiceDataSize);

            // Reading the code checksum is reported as not supported for this file kind.
            this.BaseViewBinFile.Option.Add<bool>(OptionItem.SupportReadCodeChecksum, false, 0x00);
        }

        /// <summary>
        /// 父類別的解析物件
        /// </summary>
        protected override IBinFile GetIBinFile
        {
            get
            {
                // A new view object wrapping this reader is created on each access.
                return new NY3CAViewBinFile(this);
            }
        }

        /// <summary>
        /// 設定給定步驟的區塊資訊
        /// </summary>
        /// <param name="step">步驟</param>
        /// <param name="section">區塊資訊</param>
        private void SetSection(NY3CAStep step, string section)
        {
            // A string containing V, in either case, is treated as a voice section and is checked
            // before M, so a string containing both letters counts as voice. For example, "V3"
            // gives type 0 and index 3, and "M12" gives type 1 and index 12.
            if (section.IndexOf("V", StringComparison.OrdinalIgnoreCase) != -1)
            {
                section = section.Replace("V", string.Empty);
                step.SectionType = 0x00;
            }
            else if (section.IndexOf("M", StringComparison.OrdinalIgnoreCase) != -1)
            {
                section = section.Replace("M", string.Empty);
                step.SectionType = 0x01;
            }
            else
            {
                // A string containing neither letter stops the parse with an exception.
                throw new Exception("不明的 Section 形態");
            }

            // What remains after removing the letter must be a number, or Convert.ToInt32 throws.
            step.SectionIndex = Convert.ToInt32(section);
        }

        /// <summary>
        /// 取得相對應到壓縮比率的 Voice Encoding Factor
        /// </summary>
        /// <param name="factor">壓縮比率</param>
        /// <returns>Voice Encoding Factor</returns>
        private string FactorIndexToFactorString(byte factor)
        {
            // Indexes 0 to 12 map to ascending encoding rates and return the enum's description
            // text. Any other index falls back to the same rate as index 7.
            switch (factor)
            {
                case 0:
                    return VoiceEncodingFactor.kbps8_3.GetDescription();
                case 1:
                    return VoiceEncodingFactor.kbps9_1.GetDescription();
                case 2:
                    return VoiceEncodingFactor.kbps10_2.GetDescription();
                case 3:
                    return VoiceEncodingFactor.kbps11_4.GetDescription();
                case 4:
                    return VoiceEncodingFactor.kbps12_8.GetDescription();
                case 5:
                    return VoiceEncodingFactor.kbps14_2.GetDescription();
                case 6:
                    return VoiceEncodingFactor.kbps16_0.GetDescription();
                case 7:
                    return VoiceEncodingFactor.kbps17_7.GetDescription();
                case 8:
                    return VoiceEncodingFactor.kbps19_7.GetDescription();
                case 9:
                    return VoiceEncodingFactor.kbps22_2.GetDescription();
                case 10:
                    return VoiceEncodingFactor.kbps24_9.GetDescription();
                case 11:
                    return VoiceEncodingFactor.kbps28_4.GetDescription();
                case 12:
                    return VoiceEncodingFactor.kbps32_2.GetDescription();
                default:
                    return VoiceEncodingFactor.kbps17_7.GetDescription();
            }
        }

        /// <summary>
        /// 取得相對應到播放速度的索引, 傳進來的值 1.30 以前的版本, 與 1.30 以後的版本定義的有所差別
        /// </summary>
        /// <param name="index">索引</param>
        /// <param name="option">十八番速度</param>
        /// <returns>播放速度</returns>
        private int PlaySpeedIndexToPlaySpeed(int index, PlaySpeedFastType option)
        {
            // The fast table is used only when the file's product version is 1.30 or later and the
            // option is Fast. It is the normal table shifted by two entries: fast index 2 and
            // normal index 0 both give 12700, and index 5 gives 9000 when fast and 7500 when
            // normal.
            if (this.ProductVersion.CompareTo(1, 30) >= 0 && option == PlaySpeedFastType.Fast)
            {
                switch (index)
                {
                    case 0:
                        return 17500;
                    case 1:
                        return 14700;
                    case 2:
                        return 12700;
                    case 3:
                        return 11200;
                    case 4:
                        return 10000;
                    case 5:
                        return 9000;
                    case 6:
                        return 8200;
                    case 7:
                        return 7500;
                    case 8:
                        return 7000;
                    case 9:
                        return 6500;
                    case 10:
                        return 6000;
                    case 11:
                        return 5600;
                    case 12:
                        return 5300;
                    case 13:
                        return 5000;
                    case 14:
                        return 4700;
                    case 15:
                        return 4500;
                    // Indexes above 15 are treated as 15, the slowest fast value.
                    default:
                        return 4500;
                }
            }
            else
            {
                switch (index)
                {
                    case 0:
                        return 12700;
                    case 1:
                        return 11200;
                    case 2:
                        return 10000;
                    case 3:
                        return 9000;
                    case 4:
                        return 8200;
                    case 5:
                        return 7500;
                    case 6:
                        return 7000;
                    case 7:
                        return 6500;
                    case 8:
                        return 6000;
                    case 9:
                        return 5600;
                    case 10:
                        return 5300;
                    case 11:
                        return 5000;
                    case 12:
                        return 4700;
                    case 13:
                        return 4500;
                    case 14:
                        return 4300;
                    case 15:
                        return 4100;
                    // Indexes above 15 are treated as 15, the slowest normal value.
                    default:
                        return 4100;
                }
            }
        }

        /// <summary>
        /// Voice Section 的最大筆數
        /// </summary>
        protected override int MaxVoiceSectionCount
        {
            get
            {
                // int.MaxValue means no limit is set on the number of voice sections.
                return int.MaxValue;
            }
        }

        /// <summary>
        /// Mute Section 的最大筆數
        /// </summary>
        protected override int MaxMuteSectionCount
        {
            get
            {
                // int.MaxValue means no limit is set on the number of mute sections.
                return int.MaxValue;
            }
        }

        /// <summary>
        /// Sentence 的最大筆數
        /// </summary>
        protected override int MaxSentenceCount
        {
            get
            {
                // At most 0x20 (32) sentences; this value is also published as the
                // MaxSentenceCount option.
                return 0x20;
            }
        }

        /// <summary>
        /// Step 的最大筆數
        /// </summary>
        protected override int MaxStepCount
        {
            get
            {
                // int.MaxValue means no limit is set on the number of steps.
                return int.MaxValue;
            }
        }

        /// <summary>
        /// 選項解析工廠
        /// </summary>
        protected override BaseOptionRegister OptionRegister
        {
            get
            {
                // A new option register is created on each access.
                return new Map_NY3CA_OptionRegister();
            }
        }

        /// <summary>
        /// 接腳選項工廠對映
        /// </summary>
        protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister
        {
            get
            {
                // A new pin option register map is created on each access.
                return new Map_NY3CA_PinsOptionRegister();
            }
        }
    }
}
