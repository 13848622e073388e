/*
 * Parses the information block of an NY3 DB BIN file into voice sections, mute sections, two pairs
 * of OKY1/OKY2 step tables (first and second sentence mode), per-pin ranges and POP ranges, then
 * works out aligned ROM sizes and ROM usage figures. The block is stored column by column: all
 * counts come first, then one field is read for every item before the next field begins, so the
 * order of the loops is the file layout. The later overrides turn this parsed state into view
 * options, pin ranges and sentence end marks. The checksum rereads the stream from the start and
 * then restores the read position.
 */
using System.IO;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Map;
using Quaneno.Core;
using System.Collections.Generic;
using System;
using System.Linq;
using Quaneno.Util;
using Quaneno.Bin.Factory;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// Reader for the DB variant of the NY3 past BIN format. It fills the shared collections
    /// declared on the base reader and supplies the product limits and option registers for that
    /// variant.
    /// </summary>
    internal sealed class NY3DBPastBinFileReader : absNY3PastBinFileReader
    {
        //產品常數
        protected override double Frequency
        {
            // Recomputed from EvData on each access with a fresh constants object, so it reflects
            // whatever EvData holds at the time of the call.
            get { return new NY3DBBodyConstants().CalculateFrequency(EvData); }
        }

        /// <summary>
        /// BIN 檔案讀取工具
        /// </summary>
        /// <param name="fileName">BIN 檔案路徑</param>
        internal NY3DBPastBinFileReader(string fileName) : this(File.OpenRead(fileName)) { }
        /// <summary>
        /// BIN 檔案讀取工具
        /// </summary>
        /// <param name="inStream">BIN 檔案來源資料流</param>
        /// <param name="information">BIN 檔案已讀取訊息</param>
        internal NY3DBPastBinFileReader(Stream inStream, Tuple<BinFileLimitInfo, uint, long> information = null) : base(inStream, information) { }

        /// <summary>
        /// 讀取資訊區域
        /// </summary>
        protected override void ReadInformationBlock()
        {
            // All four tables are rebuilt on every call, so a second parse starts from empty lists
            // instead of appending to old ones.
            Sentences = new Dictionary<StepTableType, List<IStep>>();
            Sentences_2nd = new Dictionary<StepTableType, List<IStep>>();
            Range = new Dictionary<StepTableType, int>();
            Range_2nd = new Dictionary<StepTableType, int>();
            // Every step table type of the chip series gets an empty list and a range of -1 (no
            // range), so later lookups by key succeed even for tables the file leaves empty.
            foreach (var stepTableType in ChipSeriesFactory.StepTableTypes(ChipSeries))
            {
                Sentences.Add(stepTableType, new List<IStep>());
                Sentences_2nd.Add(stepTableType, new List<IStep>());
                Range.Add(stepTableType, -1);
                Range_2nd.Add(stepTableType, -1);
            }
            // One NYRange per pin type of the series, for each sentence mode; the loops further
            // down fill them in this dictionary's enumeration order, one type byte and one range
            // byte per pin.
            Pin_Sentence = new Dictionary<PinType, IRange>();
            Pin_Sentence_2nd = new Dictionary<PinType, IRange>();
            foreach (var pinType in ChipSeriesFactory.PinTypes(ChipSeries))
            {
                Pin_Sentence.Add(pinType, new NYRange());
                Pin_Sentence_2nd.Add(pinType, new NYRange());
            }

            // Only the section counts are read here; the objects stay blank until the field
            // columns below fill them.
            var voceSectionCount = ReadByte();
            VoiceSections = new List<NY3VoiceSection>();
            for (int j = 0; j < voceSectionCount; j++)
            {
                VoiceSections.Add(new NY3VoiceSection());
            }
            var muteSectionCount = ReadByte();
            MuteSections = new List<MuteSection>();
            for (int j = 0; j < muteSectionCount; j++)
            {
                MuteSections.Add(new MuteSection());
            }
            // The four step counts are 16-bit values, in the order first OKY1, first OKY2, second
            // OKY1, second OKY2; the second-mode tables are filled much later in the stream.
            var okyLow1Count = ReadUInt16();
            for (int j = 0; j < okyLow1Count; j++)
            {
                Sentences[StepTableType.OKY1].Add(new NY3DBStep());
            }
            var okyLow2Count = ReadUInt16();
            for (int j = 0; j < okyLow2Count; j++)
            {
                Sentences[StepTableType.OKY2].Add(new NY3DBStep());
            }
            // The two count variables are reused for the second-mode tables because the first-mode
            // counts are no longer needed.
            okyLow1Count = ReadUInt16();
            for (int j = 0; j < okyLow1Count; j++)
            {
                Sentences_2nd[StepTableType.OKY1].Add(new NY3DBStep());
            }
            okyLow2Count = ReadUInt16();
            for (int j = 0; j < okyLow2Count; j++)
            {
                Sentences_2nd[StepTableType.OKY2].Add(new NY3DBStep());
            }

            // Each of these loops reads one column, a single field for every voice section, before
            // the next column starts. Merging them into one loop per section would read the bytes
            // in the wrong order.
            foreach (var sec in VoiceSections)
            {
                sec.FileName = ReadString();
            }
            foreach (var sec in VoiceSections)
            {
                // RomSize, BaseMute and SourceLength are each stored in 3 bytes. BaseMute keeps
                // only the low byte of its value and is added to RomSize once the whole block has
                // been read.
                sec.RomSize = ReadUInt32(3);
            }
            foreach (var sec in VoiceSections)
            {
                sec.BaseMute = (byte)ReadUInt32(3);
            }
            foreach (var sec in VoiceSections)
            {
                sec.SourceLength = ReadUInt32(3);
            }
            foreach (var sec in VoiceSections)
            {
                sec.PlaySpeed = PlaySpeedIndexToPlaySpeed(ReadByte());
            }
            foreach (var sec in VoiceSections)
            {
                sec.SampleRate = SampleRateStringToSampleRate(ReadString());
            }
            foreach (var sec in VoiceSections)
            {
                sec.Factor = FactorIndexToFactorString(ReadByte());
            }

            // Both values are read at this point to keep the stream aligned, but they are only
            // used at the end to choose UsedRom.
            uint voiceReverseCount = ReadUInt32(3);
            uint instrumentCount = ReadUInt32(3);

            // Mute sections have only two columns, length and play speed.
            foreach (var sec in MuteSections)
            {
                sec.MuteLength = ReadUInt32(3);
            }
            foreach (var sec in MuteSections)
            {
                sec.PlaySpeed = PlaySpeedIndexToPlaySpeed(ReadByte());
            }
            // Each step table is read as four columns: sentence number, section reference, play
            // speed, then a group of six strings per step. The same pattern repeats for OKY2 and
            // for both second-mode tables.
            foreach (NY3DBStep s in Sentences[StepTableType.OKY1].Cast<NY3DBStep>())
            {
                s.Sentence = ReadByte();
            }
            foreach (NY3DBStep s in Sentences[StepTableType.OKY1].Cast<NY3DBStep>())
            {
                SetSection(s, ReadString());
            }
            foreach (NY3DBStep s in Sentences[StepTableType.OKY1].Cast<NY3DBStep>())
            {
                s.PlaySpeed = PlaySpeedIndexToPlaySpeed(ReadByte());
            }
            foreach (NY3DBStep s in Sentences[StepTableType.OKY1].Cast<NY3DBStep>())
            {
                // The six strings are trimmed and taken in the fixed order IO1, IO2, IO3, OKY2,
                // OKY1, then Invert. The pin keys are set directly without checking the series pin
                // list.
                s.OutputSignal[PinType.IO1] = ReadString().Trim();
                s.OutputSignal[PinType.IO2] = ReadString().Trim();
                s.OutputSignal[PinType.IO3] = ReadString().Trim();
                s.OutputSignal[PinType.OKY2] = ReadString().Trim();
                s.OutputSignal[PinType.OKY1] = ReadString().Trim();
                s.Invert = ReadString().Trim();
            }
            foreach (NY3DBStep s in Sentences[StepTableType.OKY2].Cast<NY3DBStep>())
            {
                s.Sentence = ReadByte();
            }
            foreach(NY3DBStep s in Sentences[StepTableType.OKY2].Cast<NY3DBStep>())
            {
                SetSection(s, ReadString());
            }
            foreach (NY3DBStep s in Sentences[StepTableType.OKY2].Cast<NY3DBStep>())
            {
                s.PlaySpeed = PlaySpeedIndexToPlaySpeed(ReadByte());
            }
            foreach (NY3DBStep s in Sentences[StepTableType.OKY2].Cast<NY3DBStep>())
            {
                s.OutputSignal[PinType.IO1] = ReadString().Trim();
                s.OutputSignal[PinType.IO2] = ReadString().Trim();
                s.OutputSignal[PinType.IO3] = ReadString().Trim();
                s.OutputSignal[PinType.OKY2] = ReadString().Trim();
                s.OutputSignal[PinType.OKY1] = ReadString().Trim();
                s.Invert = ReadString().Trim();
            }

            // Ranges are stored plus one. A stored 0 becomes -1. A stored 0xFF becomes 0xFE after
            // subtracting one and is mapped to -1 below, so both raw values mean no range.
            Range[StepTableType.OKY1] = ReadByte() - 1;
            Range[StepTableType.OKY2] = ReadByte() - 1;
            if (Range[StepTableType.OKY1] == 0xFE)
            {
                Range[StepTableType.OKY1] = -1;
            }
            if (Range[StepTableType.OKY2] == 0xFE)
            {
                Range[StepTableType.OKY2] = -1;
            }
            {
                // Each pin takes two bytes: a step table index, converted by
                // StepTableTypeIndexToStepTableType, and a range stored plus one with the same
                // 0xFF-to--1 rule as above.
                foreach (var item in Pin_Sentence)
                {
                    ((NYRange)item.Value).StepTableType = StepTableTypeIndexToStepTableType(ReadByte());
                    ((NYRange)item.Value).Range = ReadByte() - 1;
                    if (((NYRange)item.Value).Range == 0xFE)
                    {
                        ((NYRange)item.Value).Range = -1;
                    }
                }
            }
            // POP range for the first mode is a fresh NYRange with one table byte and one range
            // byte, using the same decoding as the pin ranges.
            POP_Sentence = new NYRange();
            ((NYRange)POP_Sentence).StepTableType = StepTableTypeIndexToStepTableType(ReadByte());
            ((NYRange)POP_Sentence).Range = ReadByte() - 1;
            if (((NYRange)POP_Sentence).Range == 0xFE)
            {
                ((NYRange)POP_Sentence).Range = -1;
            }

            // Second-mode step tables use the same four-column layout as the first mode, and they
            // begin right after the first-mode POP range.
            foreach (NY3DBStep s in Sentences_2nd[StepTableType.OKY1].Cast<NY3DBStep>())
            {
                s.Sentence = ReadByte();
            }
            foreach (NY3DBStep s in Sentences_2nd[StepTableType.OKY1].Cast<NY3DBStep>())
            {
                SetSection(s, ReadString());
            }
            foreach (NY3DBStep s in Sentences_2nd[StepTableType.OKY1].Cast<NY3DBStep>())
            {
                s.PlaySpeed = PlaySpeedIndexToPlaySpeed(ReadByte());
            }
            foreach (NY3DBStep s in Sentences_2nd[StepTableType.OKY1].Cast<NY3DBStep>())
            {
                s.OutputSignal[PinType.IO1] = ReadString().Trim();
                s.OutputSignal[PinType.IO2] = ReadString().Trim();
                s.OutputSignal[PinType.IO3] = ReadString().Trim();
                s.OutputSignal[PinType.OKY2] = ReadString().Trim();
                s.OutputSignal[PinType.OKY1] = ReadString().Trim();
                s.Invert = ReadString().Trim();
            }
            foreach (NY3DBStep s in Sentences_2nd[StepTableType.OKY2].Cast<NY3DBStep>())
            {
                s.Sentence = ReadByte();
            }
            foreach (NY3DBStep s in Sentences_2nd[StepTableType.OKY2].Cast<NY3DBStep>())
            {
                SetSection(s, ReadString());
            }
            foreach (NY3DBStep s in Sentences_2nd[StepTableType.OKY2].Cast<NY3DBStep>())
            {
                s.PlaySpeed = PlaySpeedIndexToPlaySpeed(ReadByte());
            }
            foreach (NY3DBStep s in Sentences_2nd[StepTableType.OKY2].Cast<NY3DBStep>())
            {
                s.OutputSignal[PinType.IO1] = ReadString().Trim();
                s.OutputSignal[PinType.IO2] = ReadString().Trim();
                s.OutputSignal[PinType.IO3] = ReadString().Trim();
                s.OutputSignal[PinType.OKY2] = ReadString().Trim();
                s.OutputSignal[PinType.OKY1] = ReadString().Trim();
                s.Invert = ReadString().Trim();
            }

            // Unlike the first mode, each second-mode range is checked right after it is read,
            // which gives the same result because the check does not read from the stream.
            Range_2nd[StepTableType.OKY1] = ReadByte() - 1;
            if (Range_2nd[StepTableType.OKY1] == 0xFE)
            {
                Range_2nd[StepTableType.OKY1] = -1;
            }
            Range_2nd[StepTableType.OKY2] = ReadByte() - 1;
            if (Range_2nd[StepTableType.OKY2] == 0xFE)
            {
                Range_2nd[StepTableType.OKY2] = -1;
            }
            {
                foreach (var item in Pin_Sentence_2nd)
                {
                    ((NYRange)item.Value).StepTableType = StepTableTypeIndexToStepTableType(ReadByte());
                    ((NYRange)item.Value).Range = ReadByte() - 1;
                    if (((NYRange)item.Value).Range == 0xFE)
                    {
                        ((NYRange)item.Value).Range = -1;
                    }
                }
            }
            POP_Sentence_2nd = new NYRange();
            ((NYRange)POP_Sentence_2nd).StepTableType = StepTableTypeIndexToStepTableType(ReadByte());
            ((NYRange)POP_Sentence_2nd).Range = ReadByte() - 1;
            if (((NYRange)POP_Sentence_2nd).Range == 0xFE)
            {
                ((NYRange)POP_Sentence_2nd).Range = -1;
            }

            // Alignment comes from the mask ROM body. A mask chip uses its own part number;
            // otherwise the mask recommended for the chip series is used.
            long voiceAlignment = ((NY3MaskRom)(object)MaskRomManager.GetBody(Chip.IsMaskChip ? Chip.MaskPN : BinFileManager.RecommendedMask(ChipSeries, GetMaskBodyId))).VoiceAlignment;
            foreach (var sec in VoiceSections)
            {
                // BaseMute is added once here. TestJumpRomSize keeps the unaligned size, while
                // JumpRomSize adds MuteLength on top of it.
                sec.RomSize = sec.RomSize + sec.BaseMute;
                sec.TestJumpRomSize = sec.RomSize;
                sec.JumpRomSize = sec.RomSize + sec.MuteLength;
                // Rounds up to the next multiple of the alignment, for example 1000 + 10 = 1010
                // with alignment 256 becomes 1024, giving SectionRomCount 4. A size that is
                // already a multiple stays as it is.
                if (sec.RomSize % voiceAlignment != 0)
                {
                    sec.RomSize += voiceAlignment - sec.RomSize % voiceAlignment;
                }
                sec.SectionRomCount = sec.RomSize / voiceAlignment;
            }

            // Only when the product version is exactly 2.0 and voiceReverseCount is not a multiple
            // of 16 is instrumentCount used instead. Example: 40 % 16 = 8, so instrumentCount is
            // taken.
            long usedRom = ProductVersion.CompareTo(2, 0) == 0 && voiceReverseCount % 16 != 0 ? instrumentCount : voiceReverseCount;
            // Zero when there is no OTP data. Otherwise the length minus 4224, times 8/5, rounded
            // up. Example: 4304 bytes gives ceil(80 × 1.6) = 128.
            long recommandedUsedRom = OtpData == null || OtpData.Length == 0 ? 0 : (long)Math.Ceiling((OtpData.Length - 4224) * 8f / 5f);
            // A mask chip reports the count-based figure as UsedRom and the OTP-based figure as
            // recommended. Other chips get the two swapped.
            QSpeechBinFileInfo = new NY3BinFileBaseInfo() { UsedRom = Chip.IsMaskChip ? usedRom : recommandedUsedRom, RecommendedUsedRom = Chip.IsMaskChip ? recommandedUsedRom : usedRom };
        }

        protected override string GetCheckSum()
        {
            // Saved so the parse can continue from the same place after the checksum scan moves
            // the stream.
            var currentPosition = BinaryReader.BaseStream.Position;
            uint ea16 = 0;
            // The number of bytes to sum is read as a 4-byte value located 32 bytes before the end
            // of the stream.
            var xaddr = ReadInt32(BinaryReader.BaseStream.Length - 40 + 8, 4);

            BinaryReader.BaseStream.Position = 0x00;
            for (int i = 0; i < xaddr; i++)
            {
                // The byte at offset 0x218 is added with bit 2 forced on. Every other byte in the
                // range is added as stored.
                if (i == 0x218) //536
                {
                    ea16 += (uint)(BinaryReader.ReadByte() | 4);
                }
                else
                {
                    ea16 += BinaryReader.ReadByte();
                }
            }
            // Keeps the low 24 bits, which matches the six hex digits of the returned text.
            // Example: a sum of 0x1234567 becomes "234567".
            ea16 &= 0xFFFFFF;
            // Restores the stream position so reads that follow are unaffected by the scan.
            BinaryReader.BaseStream.Position = currentPosition;
            return string.Format("{0:X6}", ea16);
        }

        /// <summary>
        /// Maps a stored index to a play speed. Product version 2.0 and later use one table,
        /// earlier versions use another. Any index outside 0–26 returns the last entry (3800 or
        /// 4500). Example: index 5 gives 12000 on 2.0+ and 14400 before.
        /// </summary>
        private int PlaySpeedIndexToPlaySpeed(int index)
        {
            // The version is read on every call, so ProductVersion must be known before the
            // information block is parsed.
            if (ProductVersion.CompareTo(2, 0) >= 0)
            {
                switch (index)
                {
                    case 0:
                        return 24000;
                    case 1:
                        return 20000;
                    case 2:
                        return 17100;
                    case 3:
                        return 15000;
                    case 4:
                        return 13300;
                    case 5:
                        return 12000;
                    case 6:
                        return 10900;
                    case 7:
                        return 10000;
                    case 8:
                        return 9200;
                    case 9:
                        return 8600;
                    case 10:
                        return 8000;
                    case 11:
                        return 7500;
                    case 12:
                        return 7100;
                    case 13:
                        return 6700;
                    case 14:
                        return 6300;
                    case 15:
                        return 6000;
                    case 16:
                        return 5700;
                    case 17:
                        return 5500;
                    case 18:
                        return 5200;
                    case 19:
                        return 5000;
                    case 20:
                        return 4800;
                    case 21:
                        return 4600;
                    case 22:
                        return 4400;
                    case 23:
                        return 4300;
                    case 24:
                        return 4100;
                    case 25:
                        return 4000;
                    case 26:
                        return 3900;
                    default:
                        return 3800;
                }
            }
            else
            {
                switch (index)
                {
                    case 0:
                        return 28800;
                    case 1:
                        return 24000;
                    case 2:
                        return 20600;
                    case 3:
                        return 18000;
                    case 4:
                        return 16000;
                    case 5:
                        return 14400;
                    case 6:
                        return 13100;
                    case 7:
                        return 12000;
                    case 8:
                        return 11100;
                    case 9:
                        return 10300;
                    case 10:
                        return 9600;
                    case 11:
                        return 9000;
                    case 12:
                        return 8500;
                    case 13:
                        return 8000;
                    case 14:
                        return 7600;
                    case 15:
                        return 7200;
                    case 16:
                        return 6900;
                    case 17:
                        return 6500;
                    case 18:
                        return 6300;
                    case 19:
                        return 6000;
                    case 20:
                        return 5800;
                    case 21:
                        return 5500;
                    case 22:
                        return 5300;
                    case 23:
                        return 5100;
                    case 24:
                        return 5000;
                    case 25:
                        return 4800;
                    case 26:
                        return 4600;
                    default:
                        return 4500;
                }
            }
        }
        /// <summary>
        /// Indexes 0–12 map to fixed encoding factors and return their description text. Any other
        /// byte falls back to the IMA_32 description.
        /// </summary>
        private string FactorIndexToFactorString(byte factor)
        {
            switch (factor)
            {
                case 0:
                    return VoiceEncodingFactor.P0.GetDescription();
                case 1:
                    return VoiceEncodingFactor.M4_32.GetDescription();
                case 2:
                    return VoiceEncodingFactor.M4_64.GetDescription();
                case 3:
                    return VoiceEncodingFactor.M4_128.GetDescription();
                case 4:
                    return VoiceEncodingFactor.M5_64.GetDescription();
                case 5:
                    return VoiceEncodingFactor.M5_128.GetDescription();
                case 6:
                    return VoiceEncodingFactor.M5_256.GetDescription();
                case 7:
                    return VoiceEncodingFactor.IMA_32.GetDescription();
                case 8:
                    return VoiceEncodingFactor.IMA_64.GetDescription();
                case 9:
                    return VoiceEncodingFactor.IMA_128.GetDescription();
                case 10:
                    return VoiceEncodingFactor.DVI_32.GetDescription();
                case 11:
                    return VoiceEncodingFactor.DVI_64.GetDescription();
                case 12:
                    return VoiceEncodingFactor.DVI_128.GetDescription();
            }
            return VoiceEncodingFactor.IMA_32.GetDescription();
        }
        /// <summary>
        /// Parses a section reference such as "V3" (voice, SectionType 0, index 3) or "M1" (mute,
        /// SectionType 1, index 1). Text with neither letter throws, and what remains after the
        /// letter is removed must convert to an integer.
        /// </summary>
        private void SetSection(NY3DBStep step, string section)
        {
            // V is tested before M, so text containing both is treated as a voice reference.
            if (section.IndexOf("V", StringComparison.OrdinalIgnoreCase) != -1)
            {
                section = section.Replace("V", string.Empty);
                step.SectionType = 0;
            }
            else if (section.IndexOf("M", StringComparison.OrdinalIgnoreCase) != -1)
            {
                section = section.Replace("M", string.Empty);
                step.SectionType = 1;
            }
            else
            {
                throw new Exception($"不明的 Section 形態");
            }
            step.SectionIndex = Convert.ToInt32(section);
        }
        /// <summary>
        /// Index 1 selects OKY2. Every other value, including out-of-range bytes, selects OKY1.
        /// </summary>
        private StepTableType StepTableTypeIndexToStepTableType(int index)
        {
            switch (index)
            {
                case 0:
                    return StepTableType.OKY1;
                case 1:
                    return StepTableType.OKY2;
            }
            return StepTableType.OKY1;
        }

        /// <summary>
        /// Adds the ROM figures, POP ranges and POP table types to the view options after the base
        /// options are in place. The UsedRom values come from the info object that
        /// ReadInformationBlock builds.
        /// </summary>
        protected override void AnalysisOption(byte[] datas)
        {
            // Base options are added first so the entries below extend them.
            base.AnalysisOption(datas);
            {   //設置相關訊息
                BaseViewBinFile.Option.Add(OptionItem.MotorRecoverOutputKey, PinType.IO2);
                BaseViewBinFile.Option.Add(OptionItem.TotalRom, datas.Length, datas.Length, "0x{0:X}");
                BaseViewBinFile.Option.Add(OptionItem.UsedRom, QSpeechBinFile.QSpeechBinFileInfo.UsedRom, QSpeechBinFile.QSpeechBinFileInfo.UsedRom, "{0:X}");
                BaseViewBinFile.Option.Add(OptionItem.RecommendedUsedRom, QSpeechBinFile.QSpeechBinFileInfo.RecommendedUsedRom, QSpeechBinFile.QSpeechBinFileInfo.RecommendedUsedRom, "{0:X}");
                BaseViewBinFile.Option.Add(OptionItem.SupportReadCodeChecksum, false);
                BaseViewBinFile.Option.Add(OptionItem.POP_Sentence, ((NYRange)QSpeechBinFile.POP_Sentence).Range, ((NYRange)QSpeechBinFile.POP_Sentence).Range);
                BaseViewBinFile.Option.Add(OptionItem.POP_Sentence_2nd, ((NYRange)QSpeechBinFile.POP_Sentence_2nd).Range, ((NYRange)QSpeechBinFile.POP_Sentence_2nd).Range);
                // Each APOP entry stores the table type with a numeric value beside it: 1 when the
                // type is OKY1, 0 otherwise.
                BaseViewBinFile.Option.Add(OptionItem.APOP_StepTableType, ((NYRange)QSpeechBinFile.POP_Sentence).StepTableType, ((NYRange)QSpeechBinFile.POP_Sentence).StepTableType == StepTableType.OKY1 ? 1 : 0);
                BaseViewBinFile.Option.Add(OptionItem.APOP_StepTableType_2nd, ((NYRange)QSpeechBinFile.POP_Sentence_2nd).StepTableType, ((NYRange)QSpeechBinFile.POP_Sentence_2nd).StepTableType == StepTableType.OKY1 ? 1 : 0);
            }
        }

        /// <summary>
        /// Clears the ranges of pins used as the mode switch key or motor recover input key, then
        /// pushes the per-pin ranges and the OKY table ranges onto the view pins for both sentence
        /// modes.
        /// </summary>
        protected override void AnalysisPinsOption(byte[] datas)
        {
            base.AnalysisPinsOption(datas);
            // When mode switching is enabled, its key pin gets range -1 in both modes, so that pin
            // receives no sentence range in the loops below. The motor recover block works the
            // same way.
            if (BinFile.TryGetOption(OptionItem.ModeSwitch, out Option<SwitchType> modeSwitch) && modeSwitch.Value == SwitchType.Enabled)
            {
                if (BinFile.TryGetOption(OptionItem.ModeSwitchKey, out Option<PinType> modeSwitchKey))
                {
                    if (QSpeechBinFile.Pin_Sentence.ContainsKey(modeSwitchKey.Value))
                        ((NYRange)QSpeechBinFile.Pin_Sentence[modeSwitchKey.Value]).Range = -1;
                    if (QSpeechBinFile.Pin_Sentence_2nd.ContainsKey(modeSwitchKey.Value))
                        ((NYRange)QSpeechBinFile.Pin_Sentence_2nd[modeSwitchKey.Value]).Range = -1;
                }
            }

            if (BinFile.TryGetOption(OptionItem.MotorRecover, out Option<SwitchType> motor) && motor.Value == SwitchType.Enabled)
            {
                if (BinFile.TryGetOption(OptionItem.MotorRecoverInputKey, out Option<PinType> motorInputKey))
                {
                    if (QSpeechBinFile.Pin_Sentence.ContainsKey(motorInputKey.Value))
                        ((NYRange)QSpeechBinFile.Pin_Sentence[motorInputKey.Value]).Range = -1;
                    if (QSpeechBinFile.Pin_Sentence_2nd.ContainsKey(motorInputKey.Value))
                        ((NYRange)QSpeechBinFile.Pin_Sentence_2nd[motorInputKey.Value]).Range = -1;
                }
            }

            // Only pins that exist in the view are updated. Pin-specific ranges are applied first,
            // then OKY1 and OKY2 pins also receive their table ranges through the other SetRange
            // overload.
            foreach (var item in from pinSentence in QSpeechBinFile.Pin_Sentence
                                 where BaseViewBinFile.Pins.ContainsKey(pinSentence.Key)
                                 select pinSentence)
            {
                ((Pin)BaseViewBinFile.Pins[item.Key]).SetRange(item.Value, SentencesModeType.First);
            }
            foreach (var item in from pin_Sentence in QSpeechBinFile.Pin_Sentence_2nd
                                 where BaseViewBinFile.Pins.ContainsKey(pin_Sentence.Key)
                                 select pin_Sentence)
            {
                ((Pin)BaseViewBinFile.Pins[item.Key]).SetRange(item.Value, SentencesModeType.Second);
            }

            // Table ranges map only to their own pins: the OKY1 table goes to the OKY1 pin and
            // OKY2 to the OKY2 pin. Other table types are ignored.
            foreach (var item in QSpeechBinFile.Range)
            {
                switch (item.Key)
                {
                    case StepTableType.OKY1:
                        if (BaseViewBinFile.Pins.ContainsKey(PinType.OKY1))
                        {
                            ((Pin)BaseViewBinFile.Pins[PinType.OKY1]).SetRange(item.Value, item.Key, SentencesModeType.First);
                        }
                        break;
                    case StepTableType.OKY2:
                        if (BaseViewBinFile.Pins.ContainsKey(PinType.OKY2))
                        {
                            ((Pin)BaseViewBinFile.Pins[PinType.OKY2]).SetRange(item.Value, item.Key, SentencesModeType.First);
                        }
                        break;
                }
            }
            foreach (var item in QSpeechBinFile.Range_2nd)
            {
                switch (item.Key)
                {
                    case StepTableType.OKY1:
                        if (BaseViewBinFile.Pins.ContainsKey(PinType.OKY1))
                        {
                            ((Pin)BaseViewBinFile.Pins[PinType.OKY1]).SetRange(item.Value, item.Key, SentencesModeType.Second);
                        }
                        break;
                    case StepTableType.OKY2:
                        if (BaseViewBinFile.Pins.ContainsKey(PinType.OKY2))
                        {
                            ((Pin)BaseViewBinFile.Pins[PinType.OKY2]).SetRange(item.Value, item.Key, SentencesModeType.Second);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// After the base settings and the frequency option, marks where each sentence ends in
        /// every step table, then records the sentence limit and the one-wire key option.
        /// </summary>
        protected override void SpecialOptionSetting()
        {
            base.SpecialOptionSetting();

            SetFrequencyOption();

            // A step is a sentence end when it is the last step in the table or when the next step
            // has a different sentence number. Example: sentences [0,0,1,1,1] mark the steps at
            // positions 1 and 4.
            foreach (var item in Sentences)
            {
                NY3DBStep previous = null;
                for (int i = 0; i < item.Value.Count; i++)
                {
                    var step = (NY3DBStep)item.Value[i];

                    // The last step is always marked, so a table with a single step has that step
                    // as its end.
                    if (i == item.Value.Count - 1)
                    {
                        step.IsEnd = true;
                    }
                    if (previous != null)
                    {
                        // Marks the previous step, not the current one, so each run's final step
                        // is found only when the next run begins.
                        if (previous.Sentence != step.Sentence)
                        {
                            previous.IsEnd = true;
                        }
                    }
                    previous = step;
                }
            }
            foreach (var item in Sentences_2nd)
            {
                NY3DBStep previous = null;
                for (int i = 0; i < item.Value.Count; i++)
                {
                    var step = (NY3DBStep)item.Value[i];
                    if (i == item.Value.Count - 1)
                    {
                        step.IsEnd = true;
                    }
                    if (previous != null)
                    {
                        if (previous.Sentence != step.Sentence)
                        {
                            previous.IsEnd = true;
                        }
                    }
                    previous = step;
                }
            }

            // MaxSentenceCount depends on options already set, so this must run after the base
            // settings.
            BaseViewBinFile.Option.Add(OptionItem.MaxSentenceCount, MaxSentenceCount, MaxSentenceCount);
            BaseViewBinFile.Option.Add(OptionItem.OneWireKey, PinType.OKY1, 0, "OKY1"); //2.2.4.3 專用

            // CheckBit is added as disabled only when the motor recover check on ReviseConfigure
            // fails.
            if (!VerifyFactory.VerifyNY3MotorRecover(ReviseConfigure))
            {
                BaseViewBinFile.Option.Add(OptionItem.CheckBit, SwitchType.Disabled);
            }
        }

        //產品資訊
        protected override IBinFile GetIBinFile => new NY3DBViewBinFile(this);
        protected override int MaxVoiceSectionCount => int.MaxValue;
        protected override int MaxMuteSectionCount => int.MaxValue;
        /// <summary>
        /// Limits are checked in order: one-wire enabled gives 32, else the T64 sentence option
        /// gives 64, else 128.
        /// </summary>
        protected override int MaxSentenceCount
        {
            get
            {
                // One-wire takes priority, so T64 has no effect while one-wire is enabled.
                if (BinFile.TryGetOption(OptionItem.OneWire, out Option<SwitchType> onewire) && onewire.Value == SwitchType.Enabled)
                    return 32;
                if (BinFile.TryGetOption(OptionItem.OKYSentence, out Option<OKYSentenceType> sentence) && sentence.Value == OKYSentenceType.T64)
                    return 64;
                return 128;
            }
        }
        protected override int MaxStepCount => int.MaxValue;
        protected override BaseOptionRegister OptionRegister => new Map_NY3DB_OptionRegister();
        protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister => new Map_NY3DB_PinsOptionRegister();
    }
}
