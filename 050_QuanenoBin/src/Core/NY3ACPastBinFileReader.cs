/*
 * Reads an NY3AC bin stream into voice sections and OKY1 steps, then works out ROM usage and view
 * options from them. ReadInformationBlock parses the header field by field across all sections
 * (all file names, then all sizes, and so on). It then aligns each section's size to the mask
 * ROM's alignments and stores used and recommended ROM in QSpeechBinFileInfo. SpecialOptionSetting
 * numbers steps into sentences from end bits in EvData and publishes limits, the QSpeechBinFile
 * ROM figures and power-on-play settings as options. GetCheckSum restores the stream position, so
 * it can run between other reads.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
    internal sealed class NY3ACPastBinFileReader : absNY3PastBinFileReader
    {
        /// <summary>
        /// Opens the file for reading and passes the stream on with no limit information.
        /// </summary>
        internal NY3ACPastBinFileReader(string fileName) : this(File.OpenRead(fileName)) { }
        internal NY3ACPastBinFileReader(Stream inStream, Tuple<BinFileLimitInfo, uint, long> information = null)
            : base(inStream, information) { }
        protected override double Frequency { get { return new NY3ACBodyConstants().CalculateFrequency(EvData); } }

        /// <summary>
        /// Sums bytes from the start of the stream and returns the low 24 bits as six uppercase hex
        /// digits; e.g. a sum of 0x1234567 gives "234567". The number of bytes to sum comes from
        /// ReadInt32 called with the stream length minus 32 and a width of 4.
        /// </summary>
        protected override string GetCheckSum()
        {
            // 紀錄當前光標位置                    
            var currentPointer = BinaryReader.BaseStream.Position;
            var length = ReadInt32(BinaryReader.BaseStream.Length - 40 + 8, 4);
            uint index = 0;

            // 重新指定當前光標位置
            BinaryReader.BaseStream.Position = 0;
            for (int i = 0; i < length; i++)
            {
                var value = BinaryReader.ReadByte();
                // The four bytes at offsets 8704 through 8707 are left out of the sum, so their
                // values never change the result.
                if (i >= 8704 && i <= 8707) continue;
                index = index + value;
            }

            // 重新指定當前光標位置
            BinaryReader.BaseStream.Position = currentPointer;

            return string.Format("{0:X6}", index & 0xFFFFFF);
        }

        protected override void ReadInformationBlock()
        {
            // Only the primary dictionaries get one entry per step table type and pin type of the
            // chip series; the _2nd dictionaries stay empty, and every Range entry starts at -1.
            Sentences = new Dictionary<StepTableType, List<IStep>>();
            Sentences_2nd = new Dictionary<StepTableType, List<IStep>>();
            Range = new Dictionary<StepTableType, int>();
            Range_2nd = new Dictionary<StepTableType, int>();

            foreach (var type in ChipSeriesFactory.StepTableTypes(ChipSeries))
            {
                Sentences.Add(type, new List<IStep>());
                Range.Add(type, -1);
            }

            Pin_Sentence = new Dictionary<PinType, IRange>();
            Pin_Sentence_2nd = new Dictionary<PinType, IRange>();
            foreach (var type in ChipSeriesFactory.PinTypes(ChipSeries))
            {
                Pin_Sentence.Add(type, new NYRange());
            }

            // 保留位置
            ReadByte();
            // 採樣區段個數                
            var voice_sectionCount = ReadByte();

            // 採樣區段資訊
            VoiceSections = new List<NY3VoiceSection>();
            for (int i = 0; i < voice_sectionCount; i++)
            {
                VoiceSections.Add(new NY3VoiceSection());
            }

            // 語音Table資訊
            {
                // The stored count is one less than the number of steps, so 0 means one step and
                // 255 means 256, the MaxStepCount. Every step goes into the OKY1 table, which must
                // be one of the series' step table types or the lookup throws.
                var data_sentencesCount = (int)ReadByte() + 1;
                for (int i = 0; i < data_sentencesCount; i++)
                {
                    // 語音Table資訊                                    
                    Sentences[StepTableType.OKY1].Add(new NY3ACStep());
                }
            }

            // 採樣區段檔名
            foreach (var item in VoiceSections)
            {
                // Each field is stored for all sections before the next field begins, so these
                // loops must keep this order and the section count read above.
                item.FileName = ReadString();
            }

            // 採樣區段真實尺寸
            foreach (var item in VoiceSections)
            {
                item.RomSize = ReadUInt32(3);
            }

            // 採樣區段結尾Mute
            foreach (var item in VoiceSections)
            {
                item.MuteLength = ReadUInt32(3);
            }

            // 採樣區段來源長度
            foreach (var item in VoiceSections)
            {
                item.SourceLength = ReadUInt32(3);
            }

            // 採樣區段採樣率
            foreach (var item in VoiceSections)
            {
                item.SampleRate = (int)ReadUInt32(3);
            }

            // 採樣區段區段
            foreach (var item in Sentences[StepTableType.OKY1].Cast<NY3ACStep>())
            {
                // One section string per step, in step order; SetSection turns it into a type and
                // a section index.
                SetSection(item, ReadString());
            }

            // A mask chip uses its own mask part number; otherwise the recommended mask for the
            // series and body id supplies the two alignments.
            var mask = Chip.IsMaskChip ? Chip.MaskPN : BinFileManager.RecommendedMask(ChipSeries, GetMaskBodyId);
            var voiceAlignment = ((NY3MaskRom)MaskRomManager.GetBody(mask)).VoiceAlignment;
            var voiceLengthAlignment = ((NY3MaskRom)MaskRomManager.GetBody(mask)).VoiceLengthAlignment;
            var dicMuteRom = new Dictionary<int, Tuple<int, int>>();

            // Only for product version 2.0: EvData is scanned in 8-byte records, skipping any
            // record that is all 0xFF, and each step takes the next remaining record. The low 10
            // bits of its first UInt16 times 128 give a size; e.g. a first word 0x0405 keeps 5 and
            // gives 640. Only the first step seen for a section index stores it, and the scan
            // stops once fewer than 8 bytes remain.
            if (ProductVersion.CompareTo(2, 0) == 0)
            {
                using (BinaryReader re = new BinaryReader(new MemoryStream(EvData.ToArray())))
                {
                    foreach (var step in Sentences[StepTableType.OKY1].OfType<NY3ACStep>())
                    {
                        byte[] recordBytes = Enumerable.Repeat<byte>(255, 8).ToArray<byte>();
                        while (recordBytes.Length == 8 && recordBytes.All((byte item) => item == byte.MaxValue))
                        {
                            recordBytes = re.ReadBytes(8);
                        }
                        if (recordBytes.Length < 8) break;
                        var size = (BitConverter.ToUInt16(recordBytes, 0) & 0x3FF) << 7;

                        if (!dicMuteRom.ContainsKey(step.SectionIndex))
                        {
                            dicMuteRom.Add(step.SectionIndex, Tuple.Create(size, 0));
                        }
                    }
                }

                // The dictionary goes to CalculateSectionRomSize; the loop below uses a section's
                // Item2 only when it is non-zero.
                CalculateSectionRomSize(dicMuteRom);
            }

            var usedRom = 0L;
            //取得每個VoiceSection真正的容量
            for (int i = 0; i < VoiceSections.Count; i++)
            {
                // Base Mute
                if (VoiceSections[i].RomSize % voiceLengthAlignment != 0)
                {
                    // Pads RomSize up to the next multiple of voiceLengthAlignment; e.g. RomSize
                    // 1000 with alignment 64 leaves 40, so BaseMute is 24 and RomSize becomes
                    // 1024.
                    VoiceSections[i].BaseMute = (byte)(voiceLengthAlignment - (VoiceSections[i].RomSize % voiceLengthAlignment));
                }

                VoiceSections[i].RomSize += VoiceSections[i].BaseMute;

                // TestJumpRomSize keeps the padded size and JumpRomSize adds the trailing mute,
                // both taken before the voiceAlignment rounding below.
                VoiceSections[i].TestJumpRomSize = VoiceSections[i].RomSize;
                VoiceSections[i].JumpRomSize = VoiceSections[i].RomSize + VoiceSections[i].MuteLength;
                // A non-zero Item2 from the version 2.0 scan replaces the size outright for a
                // non-empty section; otherwise the size is rounded up to a multiple of
                // voiceAlignment.
                if (dicMuteRom.ContainsKey(i) && dicMuteRom[i].Item2 != 0 && VoiceSections[i].TestJumpRomSize != 0)
                {
                    VoiceSections[i].RomSize = dicMuteRom[i].Item2;
                }
                else if (VoiceSections[i].RomSize % voiceAlignment != 0)
                {
                    VoiceSections[i].RomSize += voiceAlignment - (VoiceSections[i].RomSize % voiceAlignment);
                }

                // Integer division, which comes out exact whenever the size was rounded up to
                // voiceAlignment just above.
                VoiceSections[i].SectionRomCount = VoiceSections[i].RomSize / voiceAlignment;
                usedRom += VoiceSections[i].RomSize;
            }

            // With no OTP data this is 0; otherwise it is the OTP length minus 0x1080, doubled,
            // e.g. 0x2080 bytes give 0x2000.
            var recommendedUsedRom = (OtpData == null || OtpData.Length == 0) ? 0 : (OtpData.Length - 0x1080) * 2;

            // The two figures swap roles: a mask chip reports the summed section sizes as used,
            // and any other chip reports the OTP-based figure as used.
            QSpeechBinFileInfo = new NY3BinFileBaseInfo
            {
                UsedRom = Chip.IsMaskChip ? usedRom : recommendedUsedRom,
                RecommendedUsedRom = Chip.IsMaskChip ? recommendedUsedRom : usedRom
            };

            // This check runs after the info is stored; a version 2.0 file whose section sizes
            // fail VerifySectionRomSize is rejected as an old bin file.
            if (ProductVersion.CompareTo(2, 0) == 0 && !VerifySectionRomSize(voiceAlignment))
            {
                throw new Quaneno.Util.FaultException<BinFileErrorCode>(BinFileErrorCode.BIN_FILE_OLD);
            }
        }

        protected override void SpecialOptionSetting()
        {
            base.SpecialOptionSetting();

            // 加入頻率Option
            SetFrequencyOption();

            // 調整每個區段之結尾
            foreach (var table in Sentences)
            {
                // Sentence numbers start at 1 in each table. A step whose EvData byte at j*8+5 has
                // bit 0 set ends its sentence, so the next step starts a new one; e.g. end bits
                // 0,1,0,1 give sentences 1,1,2,2. Because j restarts at 0 for each table, every
                // table reads these bytes from the start of EvData.
                var sentenceIndex = 0;
                for (int j = 0; j < table.Value.Count; j++)
                {
                    var step = (NY3ACStep)table.Value[j];
                    step.Sentence = sentenceIndex + 1;

                    if ((EvData[j * 8 + 5] & 0x01) == 1)
                    {
                        sentenceIndex += 1;
                        step.IsEnd = true;
                    }
                    else
                    {
                        step.IsEnd = false;
                    }
                }
            }

            // Option setting for view
            BaseViewBinFile.Option.Add(OptionItem.UsedRom, QSpeechBinFile.QSpeechBinFileInfo.UsedRom, QSpeechBinFile.QSpeechBinFileInfo.UsedRom, "{0:X}");
            BaseViewBinFile.Option.Add(OptionItem.RecommendedUsedRom, QSpeechBinFile.QSpeechBinFileInfo.RecommendedUsedRom, QSpeechBinFile.QSpeechBinFileInfo.RecommendedUsedRom, "{0:X}");
            BaseViewBinFile.Option.Add(OptionItem.MaxVoiceSectionCount, MaxVoiceSectionCount, MaxVoiceSectionCount);
            BaseViewBinFile.Option.Add(OptionItem.MaxSentenceCount, MaxSentenceCount, MaxSentenceCount);
            BaseViewBinFile.Option.Add(OptionItem.MaxStepCount, MaxStepCount, MaxStepCount);
            BaseViewBinFile.Option.Add(OptionItem.TotalRom, EvData.Length, EvData.Length, "0x{0:X}");
            BaseViewBinFile.Option.Add(OptionItem.SupportReadCodeChecksum, false, 0);

            // With power-on play disabled, POP_Sentence is 0 and the OKY1 pin range starts from
            // -1; otherwise POP_Sentence is -1 and the range uses the last OKY1 step's sentence
            // number minus 1.
            if (BaseViewBinFile.Option.ContainsKey(OptionItem.PowerOnPlay) && BaseViewBinFile.GetOption<SwitchType>(OptionItem.PowerOnPlay).Value == SwitchType.Disabled)
            {
                BaseViewBinFile.Option.Add(OptionItem.POP_Sentence, 0, 0);
                BaseViewBinFile.Option.Add(OptionItem.POP_Sentence_StepTableType, StepTableType.OKY1, (long)StepTableType.OKY1);
                ((Pin)BaseViewBinFile.Pins[PinType.OKY1]).SetRange(-1, StepTableType.OKY1, SentencesModeType.First);
            }
            else
            {
                BaseViewBinFile.Option.Add(OptionItem.POP_Sentence, -1, -1);
                BaseViewBinFile.Option.Add(OptionItem.POP_Sentence_StepTableType, StepTableType.OKY1, (long)StepTableType.OKY1);
                ((Pin)BaseViewBinFile.Pins[PinType.OKY1]).SetRange(((NY3ACStep)Sentences[StepTableType.OKY1][Sentences[StepTableType.OKY1].Count - 1]).Sentence - 1, StepTableType.OKY1, SentencesModeType.First);
            }

            // The NY3AC15 series does not offer the AntiNoise option, so it is dropped here.
            if (BinFile.Chip.ChipSeries == ChipSeries.NY3AC15 && BaseViewBinFile.Option.ContainsKey(OptionItem.AntiNoise)) BaseViewBinFile.Option.Remove(OptionItem.AntiNoise);
        }

        protected override IBinFile GetIBinFile { get { return new NY3ACViewBinFile(this); } }

        /// <summary>
        /// A "V" in the string makes a type 0 step and an "M" a type 1 step, with V checked first.
        /// The letter is stripped and the rest is parsed as the section index, e.g. "V3" gives type
        /// 0 and index 3. A string with neither letter throws.
        /// </summary>
        private void SetSection(NY3ACStep step, String section)
        {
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
                throw (new Exception("不明的 Section 形態"));
            }

            step.SectionIndex = Convert.ToInt32(section);
        }
        /// <summary>
        /// Fixed limits for this series: 16 voice sections, 16 sentences, 256 steps and no mute
        /// sections; several are also published as options.
        /// </summary>
        protected override int MaxVoiceSectionCount { get { return 16; } }
        protected override int MaxMuteSectionCount { get { return 0; } }
        protected override int MaxSentenceCount { get { return 16; } }
        protected override int MaxStepCount { get { return 256; } }
        protected override BaseOptionRegister OptionRegister { get { return new Map.Map_NY3AC_OptionRegister(); } }
        protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister { get { return new Map.Map_NY3AC_PinsOptionRegister(); } }
    }
}
