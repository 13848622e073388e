/*
 * Parses an older-model binary that has two step tables, OKY1 and IO1, plus an encoding factor per
 * section. ReadInformationBlock reads the header counts, the column-wise section fields and each
 * step's section string. It puts every step in sentence 1, keeps the IO1 output text of each OKY1
 * step, and works out the used-ROM figures. Frequency decodes four BCD digits from EvData.
 * SpecialOptionSetting uses that value to rewrite any output text containing "Hz", marks sentence
 * ends, and may register an internal-frequency option. GetCheckSum sums bytes from offset 0 and
 * restores the stream position afterwards.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Map;
using Quaneno.Bin.Factory;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// 過去型號 binary 檔解析實作物件。
    /// </summary>
    internal sealed class NY3BAPastBinFileReader : absNY3PastBinFileReader
    {
        /// <summary>
        /// Opens the named file for reading and passes the stream to the stream constructor.
        /// </summary>
        public NY3BAPastBinFileReader(String fileName)
            : this(File.OpenRead(fileName))
        {
        }

        /// <summary>
        /// 過去型號 binary 檔解析實作物件初始化。
        /// </summary>
        /// <param name="inStream">過去型號 binary Stream</param>
        /// <param name="information">binary 內容</param>
        internal NY3BAPastBinFileReader(Stream inStream, Tuple<BinFileLimitInfo, UInt32, Int64> information = null)
            : base(inStream, information)
        {
        }

        /// <summary>
        /// 目前 Binary 的播放頻率。
        /// </summary>
        protected override Double Frequency
        {
            get
            {
                // EvData bytes 0x2201 and 0x2202 hold four BCD digits weighted 10000, 1000, 100
                // and 10, so 0x12 and 0x34 give 12340. The sum is divided by 1000, rounded to four
                // places away from zero and multiplied back by 1000. This drops any binary
                // floating-point residue left by the division.
                return Math.Round((Double)((((EvData[0x2202] & 0x0F) * 10) + (((EvData[0x2202] & 0xF0) >> 4) * 100) + ((EvData[0x2201] & 0x0F) * 1000) + (((EvData[0x2201] & 0xf0) >> 4) * 10000))) / 1000, 4, MidpointRounding.AwayFromZero) * 1000d;
            }
        }

        /// <summary>
        /// 目前 Binary 的 CheckSum 值。
        /// </summary>
        /// <returns></returns>
        protected override String GetCheckSum()
        {
            // The caller's position is saved because the sum below reads from offset 0, and it is
            // restored before returning.
            var currentStreamPosition = this.BinaryReader.BaseStream.Position;
            // The number of bytes to sum is a 4-byte value read 32 bytes before the end of the
            // stream.
            var length = this.ReadInt32(this.BinaryReader.BaseStream.Length - 40 + 8, 4);
            UInt32 checksum = 0;

            this.BinaryReader.BaseStream.Position = 0;
            for (int i = 0; i < length; i++)
            {
                byte rb = BinaryReader.ReadByte();
                // Bytes 8704 to 8707 (0x2200 to 0x2203) are read but not added to the sum.
                if (i >= 8704 && i <= 8707)
                {
                    continue;
                }
                checksum += rb;
            }
            this.BinaryReader.BaseStream.Position = currentStreamPosition;
            // Only the low 24 bits are kept, as six uppercase hex digits; a sum of 0x1000010 gives
            // "000010".
            return String.Format("{0:X6}", checksum & 0xFFFFFF);
        }

        /// <summary>
        /// 讀取語音資訊。
        /// </summary>
        protected override void ReadInformationBlock()
        {
            // Every table is rebuilt on each call, with Range starting at -1 for each step table
            // type of the series. The _2nd dictionaries are left empty.
            Sentences = new Dictionary<StepTableType, List<IStep>>();
            Sentences_2nd = new Dictionary<StepTableType, List<IStep>>();
            Range = new Dictionary<StepTableType, Int32>();
            Range_2nd = new Dictionary<StepTableType, Int32>();
            foreach (StepTableType chipSeries in ChipSeriesFactory.StepTableTypes(ChipSeries))
            {

                Sentences.Add(chipSeries, new List<IStep>());
                Range.Add(chipSeries, -1);
            }
            Pin_Sentence = new Dictionary<PinType, IRange>();
            Pin_Sentence_2nd = new Dictionary<PinType, IRange>();
            foreach (PinType pin in ChipSeriesFactory.PinTypes(ChipSeries))
            {
                Pin_Sentence.Add(pin, new NYRange());
            }

            // The first header byte is read and discarded. It still has to be consumed so that the
            // counts after it line up.
            this.ReadByte(0, false);
            Byte sectionCount = this.ReadByte(0, false);

            this.VoiceSections = new List<NY3VoiceSection>();
            for (int i = 0; i < sectionCount; i++)
            {
                this.VoiceSections.Add(new NY3VoiceSection());
            }

            // okTotal and ioTotal are used as stored, with no added one. So 0 leaves a table
            // empty, and they size the OKY1 and IO1 lists.
            Byte okTotal = this.ReadByte(0, false);
            for (int i = 0; i < okTotal; i++)
            {
                this.Sentences[StepTableType.OKY1].Add(new NY3BAStep());
            }

            Byte ioTotal = this.ReadByte(0, false);
            for (int i = 0; i < ioTotal; i++)
            {
                this.Sentences[StepTableType.IO1].Add(new NY3BAStep());
            }

            // Section fields are stored as columns: all file names, then all ROM sizes, mute
            // lengths and source lengths. After those come sample rates as text and then one
            // factor byte per section.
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
                voiceSection.MuteLength = this.ReadUInt32(3);
            }

            foreach (NY3VoiceSection voiceSection in this.VoiceSections)
            {
                voiceSection.SourceLength = this.ReadUInt32(3);
            }

            foreach (NY3VoiceSection voiceSection in this.VoiceSections)
            {
                voiceSection.SampleRate = this.SampleRateStringToSampleRate(this.ReadString(0, false));
            }

            foreach (NY3VoiceSection voiceSection in this.VoiceSections)
            {
                voiceSection.Factor = this.FactorIndexToFactorString(ReadByte(0, false));
            }

            // Step strings come in this order: all OKY1 section strings, then one IO1 output
            // string per OKY1 step, then all IO1 section strings.
            foreach (NY3BAStep step in this.Sentences[StepTableType.OKY1].Cast<NY3BAStep>())
            {
                this.SetSection(step, this.ReadString(0, false));
            }

            // Every step is put in sentence 1, so SpecialOptionSetting later marks only the last
            // step of each list as an end.
            foreach (NY3BAStep step in Sentences[StepTableType.OKY1].Cast<NY3BAStep>())
            {
                step.Sentence = 1;
            }


            foreach (NY3BAStep step in this.Sentences[StepTableType.OKY1].Cast<NY3BAStep>())
            {
                // Each OKY1 step keeps its trimmed output text under PinType.IO1; IO1 steps get no
                // output text here.
                step.OutputSignal[PinType.IO1] = this.ReadString(0, false).Trim();
            }

            foreach (NY3BAStep step in Sentences[StepTableType.IO1].Cast<NY3BAStep>())
            {
                SetSection(step, this.ReadString(0, false));
            }

            foreach (NY3BAStep step in Sentences[StepTableType.IO1].Cast<NY3BAStep>())
            {
                step.Sentence = 1;
            }

            // Alignment values come from the chip's own mask ROM for a mask chip, and otherwise
            // from the mask recommended for the series.
            MaskRomId mask = (Chip.IsMaskChip) ? Chip.MaskPN : BinFileManager.RecommendedMask(ChipSeries, GetMaskBodyId, false);
            Int32 lengthAlignment = ((NY3MaskRom)MaskRomManager.GetBody(mask)).VoiceLengthAlignment;

            Int32 alignment = ((AsicMaskRomBase)(NY3MaskRom)MaskRomManager.GetBody(mask)).VoiceAlignment;
            Int64 usedRomSizeInByte = 0;

            foreach (NY3VoiceSection voiceSection in this.VoiceSections)
            {
                // Each section is padded to lengthAlignment, with the pad in BaseMute, and then
                // rounded up to alignment. For example, with lengthAlignment 2, alignment 512,
                // RomSize 999 and MuteLength 1: BaseMute 1, TestJumpRomSize 1000, JumpRomSize
                // 1001, RomSize 1024, SectionRomCount 2.
                if (voiceSection.RomSize % lengthAlignment != 0)
                {
                    voiceSection.BaseMute = (Byte)(lengthAlignment - voiceSection.RomSize % lengthAlignment);
                }
                voiceSection.RomSize += voiceSection.BaseMute;
                voiceSection.TestJumpRomSize = voiceSection.RomSize;
                voiceSection.JumpRomSize = voiceSection.RomSize + voiceSection.MuteLength;
                if (voiceSection.RomSize % alignment != 0)
                {
                    voiceSection.RomSize = voiceSection.RomSize + (alignment - voiceSection.RomSize % alignment);
                }
                voiceSection.SectionRomCount = voiceSection.RomSize / alignment;
                
                usedRomSizeInByte += voiceSection.RomSize;
            }

            // The OTP-based figure is twice OtpData.Length, or 0 when there is no OTP data.
            Int64 dynamicRomSizeInByte = ((this.OtpData == null || this.OtpData.Length == 0) ? 0 : this.OtpData.Length * 2);

            if (dynamicRomSizeInByte != 0)
            {
                if (this.NY3P010AOtpData != null && this.NY3P010AOtpData.Length != 0 && OtpManager.GetBody(OtpId.NY3P010A).RomSizeInByte >= this.NY3P010AOtpData.Length)
                {
                    // Here the deduction is 16 per step across both tables. For example, 2048
                    // entries with 5 OKY1 and 3 IO1 steps give 4096 - 1032 - 128 = 2936.
                    dynamicRomSizeInByte = this.NY3P010AOtpData.Length * 2 - 1032 - ((okTotal + ioTotal) * 16);
                }
                else
                {
                    Otp[] otpDatas = OtpManager.GetBodies(ChipFamily.NY3);
                    Array.Sort(otpDatas, (opt1, opt2) => opt1.RomSizeInByte - opt2.RomSizeInByte);
                    Int64 length = dynamicRomSizeInByte / 2;
                    // 17024 is subtracted only when some NY3 OTP body other than NY3P010A has a
                    // RomSizeInByte of at least OtpData.Length.
                    if (otpDatas.Where(otp => otp.Id != OtpId.NY3P010A).Any(otp => otp.RomSizeInByte >= length))
                    {
                        dynamicRomSizeInByte -= 17024;
                    }
                }
            }

            // A mask chip reports the aligned total as used and the OTP figure as recommended;
            // other chips get them swapped.
            this.QSpeechBinFileInfo = new NY3BinFileBaseInfo
            {
                UsedRom = this.Chip.IsMaskChip ? usedRomSizeInByte : dynamicRomSizeInByte,
                RecommendedUsedRom = this.Chip.IsMaskChip ? dynamicRomSizeInByte : usedRomSizeInByte
            };
        }


        /// <summary>
        /// 特別註冊的選項。
        /// </summary>
        protected override void SpecialOptionSetting()
        {
            this.SetFrequencyOption();
            // The value is Frequency divided by 2000. A Frequency of 12340 gives 6.17, which is
            // later written as "6.17 Hz".
            Double ledsinkSignal = this.Frequency / 2000;

            foreach (KeyValuePair<StepTableType, List<IStep>> KVPair in Sentences)
            {
                NY3BAStep stepAAPre = null;
                for (Int32 i = 0; i < KVPair.Value.Count; i++)
                {
                    NY3BAStep stepAA = (NY3BAStep)KVPair.Value[i];
                    // The last step of each list always ends a sentence. A step whose Sentence
                    // differs from the step after it is also marked as an end.
                    if (i == KVPair.Value.Count - 1)
                    {
                        stepAA.IsEnd = true;
                    }
                    if (stepAAPre != null && stepAAPre.Sentence != stepAA.Sentence)
                    {
                        stepAAPre.IsEnd = true;
                    }
                    // The keys of output signals whose text contains "Hz" (matched
                    // case-sensitively) are collected, and each one is overwritten with the
                    // formatted frequency. ToDictionary builds the key list before the writes, so
                    // OutputSignal is not changed while the query is still enumerating it.
                    var frequencyPinType = stepAA.OutputSignal.Where(outputSignal => outputSignal.Value != null && outputSignal.Value.IndexOf("Hz", StringComparison.Ordinal) != -1).Select(outputSignal => outputSignal.Key);
                    foreach (KeyValuePair<PinType, String> pinType in frequencyPinType.ToDictionary(outputSignal => outputSignal, outputSignal => String.Format("{0:0.00} Hz", ledsinkSignal)))
                    {
                        stepAA.OutputSignal[pinType.Key] = pinType.Value;
                    }
                    stepAAPre = stepAA;
                }
            }

            // The internal-frequency option is added for product versions below 1.30, or otherwise
            // when PlaySpeedFast is not Fast. Because of the short-circuit, older versions never
            // look up the PlaySpeedFast option.
            if (this.ProductVersion.CompareTo(1, 30) < 0 || this.BaseViewBinFile.GetOption<PlaySpeedFastType>(OptionItem.PlaySpeedFast).Value != PlaySpeedFastType.Fast)
            {
                // Indexes 0 to 15 map to the same speeds as PlaySpeedList in the AA reader, with
                // 12700 as the default. The register is assembled from the two IntRegister parts
                // given here and bound to EvData.
                MultiRegister<Int64> registerBehind = new MultiRegister<Int64>(12700, new Dictionary<Int32, Int64>
                {
                    {0, 12700}, {1, 11200}, {2, 10000}, {3, 9000}, {4, 8200}, {5, 7500}, {6, 7000}, {7, 6500},
                    {8, 6000}, {9, 5600}, {10, 5300}, {11, 5000}, {12, 4700}, {13, 4500}, {14, 4300}, {15, 4100}
                }, new IntRegister(8448, 5, 3), new IntRegister(8449, 0, 1));
                this.BaseViewBinFile.Option.Add(OptionItem.InternalFrequency, registerBehind, this.EvData, ChipSeries);
            }

            /* 額外 */

            this.BaseViewBinFile.Option.Add(OptionItem.UsedRom, QSpeechBinFile.QSpeechBinFileInfo.UsedRom, QSpeechBinFile.QSpeechBinFileInfo.UsedRom, "{0:X}");
            // The ROM figures and limits are registered as in the AA reader, except that no
            // MaxSentenceCount option is added.
            this.BaseViewBinFile.Option.Add(OptionItem.RecommendedUsedRom, QSpeechBinFile.QSpeechBinFileInfo.RecommendedUsedRom, QSpeechBinFile.QSpeechBinFileInfo.RecommendedUsedRom, "{0:X}");
            this.BaseViewBinFile.Option.Add(OptionItem.MaxVoiceSectionCount, this.MaxVoiceSectionCount, this.MaxVoiceSectionCount);
            this.BaseViewBinFile.Option.Add(OptionItem.MaxStepCount, this.MaxStepCount, this.MaxStepCount);
            // Read-code checksum support is registered as false.
            this.BaseViewBinFile.Option.Add(OptionItem.SupportReadCodeChecksum, false, 0);
        }

        /// <summary>
        /// 提供相對應的 IBinFile。
        /// </summary>
        protected override IBinFile GetIBinFile
        {
            // Each access creates a new view object bound to this reader.
            get { return new NY3BAViewBinFile(this); }
        }

        /// <summary>
        /// 設置目前 step 的 section 資訊。
        /// </summary>
        /// <param name="step">要被設置的連音成員。</param>
        /// <param name="section">要設置的字串。</param>
        private void SetSection(NY3BAStep step, String section)
        {
            // A string containing V in either case is type 0, and one containing M is type 1;
            // anything else throws. V is checked first.
            if (section.IndexOf("V", StringComparison.OrdinalIgnoreCase) != -1)
            {
                section = section.Replace("V", String.Empty);
                step.SectionType = 0;
            }
            else if (section.IndexOf("M", StringComparison.OrdinalIgnoreCase) != -1)
            {
                section = section.Replace("M", String.Empty);
                step.SectionType = 1;
            }
            else
            {
                throw new Exception("不明的 Section 形態");
            }

            // Replace removes only uppercase letters, so the remainder must be a decimal integer
            // or Convert.ToInt32 throws. For example, "M7" gives type 1 with index 7.
            step.SectionIndex = Convert.ToInt32(section);
        }


        /// <summary>
        /// Bytes 0 to 12 each select a VoiceEncodingFactor description; any other byte falls back
        /// to the description that 7 gives.
        /// </summary>
        private String FactorIndexToFactorString(Byte factor)
        {
            switch (factor)
            {
                case 0:
                    return Quaneno.Core.VoiceEncodingFactor._____.GetDescription();
                case 1:
                    return Quaneno.Core.VoiceEncodingFactor.____x.GetDescription();
                case 2:
                    return Quaneno.Core.VoiceEncodingFactor.___xx.GetDescription();
                case 3:
                    return Quaneno.Core.VoiceEncodingFactor.__xxx.GetDescription();
                case 4:
                    return Quaneno.Core.VoiceEncodingFactor._xxxx.GetDescription();
                case 5:
                    return Quaneno.Core.VoiceEncodingFactor._xxxxx.GetDescription();
                case 6:
                    return Quaneno.Core.VoiceEncodingFactor._xxxxxx.GetDescription();
                case 7:
                    return Quaneno.Core.VoiceEncodingFactor._xxxxXX.GetDescription();
                case 8:
                    return Quaneno.Core.VoiceEncodingFactor._xxxxXx.GetDescription();
                case 9:
                    return Quaneno.Core.VoiceEncodingFactor._xxxxxX.GetDescription();
                case 10:
                    return Quaneno.Core.VoiceEncodingFactor._xxxXXX.GetDescription();
                case 11:
                    return Quaneno.Core.VoiceEncodingFactor._xxXXXX.GetDescription();
                case 12:
                    return Quaneno.Core.VoiceEncodingFactor._xXXXXX.GetDescription();
                default:
                    return Quaneno.Core.VoiceEncodingFactor._xxxxXX.GetDescription();
            }
        }

        /// <summary>
        /// 最大語音段落數量。
        /// </summary>
        protected override Int32 MaxVoiceSectionCount
        {
            // The limits for this reader are 16 voice sections, no mute sections, 2 sentences and
            // 64 steps.
            get { return 16; }
        }

        /// <summary>
        /// 最大靜音段落數量。
        /// </summary>
        protected override Int32 MaxMuteSectionCount
        {
            get { return 0; }
        }

        /// <summary>
        /// 最大句子數量。
        /// </summary>
        protected override Int32 MaxSentenceCount
        {
            get { return 2; }
        }

        /// <summary>
        /// 最大可存放 Step 的數量。
        /// </summary>
        protected override Int32 MaxStepCount
        {
            get { return 64; }
        }

        /// <summary>
        /// 載入項目選項(邏輯背後登記檯)。
        /// 目前只需要實作此物件即可。
        /// </summary>
        protected override BaseOptionRegister OptionRegister
        {
            // A new register object is returned on every access.
            get { return new Map_NY3BA_OptionRegister(); }
        }

        /// <summary>
        /// 載入 Pin 相關選項(邏輯背後登記檯)。
        /// </summary>
        protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister
        {
            get { return new Map_NY3BA_PinsOptionRegister(); }
        }
    }
}
