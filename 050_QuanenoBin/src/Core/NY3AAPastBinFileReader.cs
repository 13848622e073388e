/*
 * Parses one older-model binary. Its header holds a play-speed index, a section count and a step
 * count, followed by per-section tables and one section string per step. ReadInformationBlock
 * fills the voice sections and the OKY1 step list, then works out the used-ROM figures.
 * SpecialOptionSetting later groups the steps into sentences from EvData flags and registers
 * options built from those results. Frequency looks the stored speed index up in a fixed table,
 * shifted by two entries for product versions below 1.30. GetCheckSum rescans the stream from
 * offset 0 and restores the previous position, so it can run between other reads.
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
    internal sealed class NY3AAPastBinFileReader : absNY3PastBinFileReader
    {
        /// <summary>
        /// 要播放的速度。
        /// </summary>
        private Byte _playSpeedIndex;

        /// <summary>
        /// Opens the named file for reading and passes the stream to the stream constructor.
        /// </summary>
        public NY3AAPastBinFileReader(String fileName)
            : this(File.OpenRead(fileName))
        {
        }

        /// <summary>
        /// 播放速度表
        /// </summary>
        private readonly Int32[] PlaySpeedList = new[] {
          12700, 11200, 10000, 9000, 8200, 7500, 7000, 6500, 6000, 5600, 5300, 5000, 4700, 4500, 4300, 4100
        };

        /// <summary>
        /// 過去型號 binary 檔解析實作物件初始化。
        /// </summary>
        /// <param name="inStream">過去型號 binary Stream</param>
        /// <param name="information">binary 內容</param>
        internal NY3AAPastBinFileReader(Stream inStream, Tuple<BinFileLimitInfo, UInt32, Int64> information = null)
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
                // Product versions 1.30 and later index the table directly, while older ones read
                // two entries further on. So a stored index of 0 gives 12700 on 1.30 but 10000 on
                // 1.29.
                return ProductVersion.CompareTo(1, 30) >= 0 ? PlaySpeedList[_playSpeedIndex] : PlaySpeedList[_playSpeedIndex + 2];
            }
        }

        /// <summary>
        /// 目前 Binary 的 CheckSum 值。
        /// </summary>
        /// <returns></returns>
        protected override String GetCheckSum()
        {
            // The caller's position is saved because the sum below reads from offset 0, and it is
            // put back before returning.
            var currentStreamPosition = this.BinaryReader.BaseStream.Position;
            // The number of bytes to sum is a 4-byte value read 32 bytes before the end of the
            // stream (Length - 40 + 8).
            var length = this.ReadInt32(this.BinaryReader.BaseStream.Length - 40 + 8, 4);
            UInt32 checksum = 0;

            this.BinaryReader.BaseStream.Position = 0;
            for (int i = 0; i < length; i++)
            {
                byte rb = BinaryReader.ReadByte();
                // Bytes 8704 to 8707 (0x2200 to 0x2203) are still read, so the stream advances,
                // but they are left out of the sum.
                if (i >= 8704 && i <= 8707)
                {
                    continue;
                }
                checksum += rb;
            }
            this.BinaryReader.BaseStream.Position = currentStreamPosition;
            // Only the low 24 bits are kept, as six uppercase hex digits; a sum of 0x1234567
            // yields "234567".
            return String.Format("{0:X6}", checksum & 0xFFFFFF);
        }

        /// <summary>
        /// 讀取語音資訊。
        /// </summary>
        protected override void ReadInformationBlock()
        {
            // Every table is rebuilt on each call. Sentences and Range get one entry per step
            // table type of the chip series, with Range starting at -1. The _2nd dictionaries stay
            // empty.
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

            // The header is read in order: the play-speed index that Frequency uses, then the
            // voice section count, then the step count.
            _playSpeedIndex = ReadByte(0, false);

            Byte sectionCount = this.ReadByte(0, false);

            this.VoiceSections = new List<NY3VoiceSection>();
            for (int i = 0; i < sectionCount; i++)
            {
                this.VoiceSections.Add(new NY3VoiceSection());
            }

            // The stored step count is one less than the real count, so 0 gives one step and 255
            // gives 256, which equals MaxStepCount. All steps go to the OKY1 table.
            int sentenceTotal = this.ReadByte(0, false) + 1;
            for (int i = 0; i < sentenceTotal; i++)
            {
                this.Sentences[StepTableType.OKY1].Add(new NY3AAStep());
            }

            // After the header each field is stored as a column: every section's file name, then
            // every ROM size, mute length, source length and sample rate. Each numeric field is
            // read with ReadUInt32(3).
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
                voiceSection.SampleRate = (Int32)this.ReadUInt32(3);
            }

            // One section string per step follows, in step order, and SetSection splits it into a
            // type and an index.
            foreach (NY3AAStep step in this.Sentences[StepTableType.OKY1].Cast<NY3AAStep>())
            {
                this.SetSection(step, this.ReadString(0, false));
            }

            // Alignment values come from the chip's own mask ROM when it is a mask chip, and
            // otherwise from the mask recommended for this series.
            MaskRomId mask = (Chip.IsMaskChip) ? Chip.MaskPN : BinFileManager.RecommendedMask(ChipSeries, GetMaskBodyId, false);
            Int32 lengthAlignment = ((NY3MaskRom)MaskRomManager.GetBody(mask)).VoiceLengthAlignment;
            Int32 alignment = ((AsicMaskRomBase)(NY3MaskRom)MaskRomManager.GetBody(mask)).VoiceAlignment;
            Int64 usedRomSizeInByte = 0;

            foreach (NY3VoiceSection voiceSection in this.VoiceSections)
            {
                // Each section is first padded to lengthAlignment, with the pad kept in BaseMute;
                // BaseMute is not assigned here when the size is already aligned. The size is then
                // rounded up to alignment for the ROM count. For example, with lengthAlignment 4,
                // alignment 256, RomSize 1001 and MuteLength 20: BaseMute 3, TestJumpRomSize 1004,
                // JumpRomSize 1024, RomSize 1024, SectionRomCount 4.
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

            // The OTP-based figure starts at twice OtpData.Length, and stays 0 when there is no
            // OTP data.
            Int64 dynamicRomSizeInByte = ((this.OtpData == null || this.OtpData.Length == 0) ? 0 : this.OtpData.Length * 2);

            if (dynamicRomSizeInByte != 0)
            {
                // When NY3P010A data is present and fits that body's ROM size, the figure is
                // recomputed from that data, minus 1032 and minus 16 per step. For example, 4096
                // entries and 3 steps give 8192 - 1032 - 48 = 7112.
                if (this.NY3P010AOtpData != null && this.NY3P010AOtpData.Length != 0 && OtpManager.GetBody(OtpId.NY3P010A).RomSizeInByte >= this.NY3P010AOtpData.Length)
                {
                    dynamicRomSizeInByte = this.NY3P010AOtpData.Length * 2 - 1032 - (sentenceTotal * 16);
                }
                else
                {
                    Otp[] otpDatas = OtpManager.GetBodies(ChipFamily.NY3);
                    Array.Sort(otpDatas, (opt1, opt2) => opt1.RomSizeInByte - opt2.RomSizeInByte);
                    Int64 length = dynamicRomSizeInByte / 2;
                    // Otherwise 17024 is subtracted, but only when some other NY3 OTP body has a
                    // RomSizeInByte of at least OtpData.Length.
                    if (otpDatas.Where(otp => otp.Id != OtpId.NY3P010A).Any(otp => otp.RomSizeInByte >= length))
                    {
                        dynamicRomSizeInByte -= 17024;
                    }
                }
            }

            // A mask chip reports the aligned section total as used and the OTP figure as
            // recommended; other chips get the two the other way round.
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
            foreach (KeyValuePair<StepTableType, List<IStep>> KVPair in Sentences)
            {
                // Sentence numbers count from 1 and restart for each step table. Bit 0 of EvData
                // byte i*8+5 marks step i as the last of its sentence. So flags 0,1,0,1 on four
                // steps give sentences 1,1,2,2, with IsEnd set on the second and fourth.
                Int32 sentence = 0;
                for (Int32 i = 0; i < KVPair.Value.Count; i++)
                {
                    NY3AAStep stepAA = (NY3AAStep)KVPair.Value[i];
                    stepAA.Sentence = sentence + 1;
                    if ((EvData[(i * 8) + 5] & 0x01) == 1)
                    {
                        sentence++;
                        stepAA.IsEnd = true;
                    }
                    else
                    {
                        stepAA.IsEnd = false;
                    }
                }
            }
            /*  額外 */
            this.BaseViewBinFile.Option.Add(OptionItem.UsedRom, QSpeechBinFile.QSpeechBinFileInfo.UsedRom, QSpeechBinFile.QSpeechBinFileInfo.UsedRom, "{0:X}");
            // The ROM figures from QSpeechBinFile.QSpeechBinFileInfo are passed twice with a hex
            // format. The limits come from the overrides at the end of this class.
            this.BaseViewBinFile.Option.Add(OptionItem.RecommendedUsedRom, QSpeechBinFile.QSpeechBinFileInfo.RecommendedUsedRom, QSpeechBinFile.QSpeechBinFileInfo.RecommendedUsedRom, "{0:X}");
            this.BaseViewBinFile.Option.Add(OptionItem.MaxVoiceSectionCount, this.MaxVoiceSectionCount, this.MaxVoiceSectionCount);
            this.BaseViewBinFile.Option.Add(OptionItem.MaxSentenceCount, this.MaxSentenceCount, this.MaxSentenceCount);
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
            get { return new NY3AAViewBinFile(this); }
        }

        /// <summary>
        /// 設置目前 step 的 section 資訊。
        /// </summary>
        /// <param name="step">要被設置的連音成員。</param>
        /// <param name="section">要設置的字串。</param>
        private void SetSection(NY3AAStep step, String section)
        {
            // A string containing V in either case is a voice section (type 0). Otherwise a string
            // containing M is type 1, and anything else throws. V wins when both letters appear.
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

            // Replace removes only uppercase letters, so what remains must be a plain decimal
            // integer or Convert.ToInt32 throws. For example, "V12" gives type 0 with index 12,
            // and "M3" gives type 1 with index 3.
            step.SectionIndex = Convert.ToInt32(section);
        }

        /// <summary>
        /// 最大語音段落數量。
        /// </summary>
        protected override Int32 MaxVoiceSectionCount
        {
            // The limits for this reader are 32 voice sections, no mute sections, 16 sentences and
            // 256 steps.
            get { return 32; }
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
            get { return 16; }
        }

        /// <summary>
        /// 最大可存放 Step 的數量。
        /// </summary>
        protected override Int32 MaxStepCount
        {
            get { return 256; }
        }

        /// <summary>
        /// 載入項目選項(邏輯背後登記檯)。
        /// 目前只需要實作此物件即可。
        /// </summary>
        protected override BaseOptionRegister OptionRegister
        {
            // A new register object is returned on every access.
            get { return new Map_NY3AA_OptionRegister(); }
        }

        /// <summary>
        /// 載入 Pin 相關選項(邏輯背後登記檯)。
        /// </summary>
        protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister
        {
            get { return new Map_NY3AA_PinsOptionRegister(); }
        }
    }
}
