/*
 * Parses older-layout NY3CB voice binaries: header counts, then per-section and per-step tables
 * stored field by field, then sentence anchors for OKY1, the pins and POP. For product versions
 * 2.0 to 2.20 it also scans the voice data for a record per voice step to get each section's ROM
 * location, aligns section sizes to the mask ROM's voice alignment, and rejects the file if
 * verification fails. SpecialOptionSetting later turns the parsed steps and ranges into end
 * markers, pin ranges and view options. GetCheckSum sums the leading bytes into a 24-bit hex
 * string and restores the stream position afterwards.
 */
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using static Quaneno.Core.MaskRomManager;

namespace Quaneno.Bin.Core
{
    internal sealed class NY3CBPastBinFileReader : absNY3PastBinFileReader
    {
        /// <summary>
        /// Opens the file for reading and passes no limit information; the opened stream goes to
        /// the base constructor.
        /// </summary>
        internal NY3CBPastBinFileReader(string fileName) : this(System.IO.File.OpenRead(fileName), null) { }
        internal NY3CBPastBinFileReader(Stream inStream, Tuple<BinFileLimitInfo, uint, long> information = null) : base(inStream, information) { }

        #region Properties Override

        protected override double Frequency => new NY3CBBodyConstants().CalculateFrequency(EvData);

        #endregion Properties Override

        #region Method Override

        protected override string GetCheckSum()
        {
            // Saves the position so the checksum pass does not disturb later sequential reads; it
            // is restored before returning.
            long position = BinaryReader.BaseStream.Position;
            uint checkSum = 0;
            // The number of bytes to sum comes from a four-byte field read at 32 bytes before the
            // end of the stream (length minus 40 plus 8).
            int length = ReadInt32(BinaryReader.BaseStream.Length - 40 + 8, 4);

            BinaryReader.BaseStream.Position = 0;

            for (int i = 0; i < length; i++)
            {
                // The byte at offset 248 is counted with bit 2 forced on, so a stored 0x10 there
                // adds 0x14; every other byte adds its value unchanged, and the uint sum wraps on
                // overflow.
                checkSum += i == 248 ? (byte)(BinaryReader.ReadByte() | 0x4) : BinaryReader.ReadByte();
            }

            BinaryReader.BaseStream.Position = position;

            // Only the low 24 bits are kept, as six uppercase hex digits: a sum of 0x1234567 gives
            // "234567".
            return $"{checkSum & 0xFFFFFF:X6}";
        }

        protected override void ReadInformationBlock()
        {
            // Every table is rebuilt from scratch, so a second call discards earlier results; only
            // the primary dictionaries get entries, and the _2nd ones stay empty.
            Sentences = new Dictionary<Core.Options.StepTableType, List<IStep>>();
            Sentences_2nd = new Dictionary<Core.Options.StepTableType, List<IStep>>();
            Range = new Dictionary<Core.Options.StepTableType, int>();
            Range_2nd = new Dictionary<Core.Options.StepTableType, int>();

            foreach (Core.Options.StepTableType stepTableType in Quaneno.Bin.Factory.ChipSeriesFactory.StepTableTypes(ChipSeries))
            {
                Sentences.Add(stepTableType, new List<IStep>());
                // -1 means no anchor until the OKY1 value is read further down.
                Range.Add(stepTableType, -1);
            }

            Pin_Sentence = new Dictionary<Core.Options.PinType, IRange>();
            Pin_Sentence_2nd = new Dictionary<Core.Options.PinType, IRange>();


            foreach (Core.Options.PinType pinType in Quaneno.Bin.Factory.ChipSeriesFactory.PinTypes(ChipSeries))
            {
                Pin_Sentence.Add(pinType, new NYRange());
            }

            byte VoiceSectionCount, MuteSectionCount;
            ushort StepCount;
            uint SourceLength, RomSize;

            // ### VoiceSection 語音建立
            VoiceSectionCount = ReadByte(0, false);
            // The header is stored column-wise: the counts come first, then one field for every
            // section in turn. These lists only hold placeholders that the later passes fill, in
            // this same order.
            VoiceSections = new List<NY3VoiceSection>();
            for (int indexVoiceSection = 0; indexVoiceSection < VoiceSectionCount; indexVoiceSection++)
            {
                VoiceSections.Add(new NY3VoiceSection());
            }
            // ### MuteSection 靜音建立
            MuteSectionCount = ReadByte(0, false);
            MuteSections = new List<MuteSection>();
            for (int indexMuteSection = 0; indexMuteSection < MuteSectionCount; indexMuteSection++)
            {
                MuteSections.Add(new MuteSection());
            }
            // ### StepTable 步驟表
            StepCount = ReadUInt16();
            // StepCount is a two-byte value. Every step goes into the OKY1 table, so
            // StepTableTypes for the chip series must include OKY1 or the indexer throws.
            for (ushort indexStep = 0; indexStep < StepCount; indexStep++)
            {
                Sentences[Core.Options.StepTableType.OKY1].Add(new NY3CBStep()
                {
                });
            }

            // ### VoiceSection 語音檔名(字串)
            foreach (NY3VoiceSection voiceSection in VoiceSections)
            {
                voiceSection.FileName = ReadString(0, false);
            }
            // ### VoiceSection 對應大小 (三個Byte)
            foreach (NY3VoiceSection voiceSection in VoiceSections)
            {
                // Section sizes are three-byte fields read into a uint.
                voiceSection.RomSize = ReadUInt32(3);
            }
            // ###  VoiceSection 靜音大小 (三個Byte) 
            foreach (NY3VoiceSection voiceSection in VoiceSections)
            {
                // The three-byte mute size is narrowed by the byte cast, keeping only its low 8
                // bits.
                voiceSection.BaseMute = (byte)ReadUInt32(3);
            }
            foreach (NY3VoiceSection voiceSection in VoiceSections)
            {
                voiceSection.SourceLength = ReadUInt32(3);
            }
            foreach (NY3VoiceSection voiceSection in VoiceSections)
            {
                // Stored as an index and converted through the version-dependent table in
                // PlaySpeedIndexToPlaySpeed.
                voiceSection.PlaySpeed = PlaySpeedIndexToPlaySpeed(ReadByte(0, false));
            }
            foreach (NY3VoiceSection voiceSection in VoiceSections)
            {
                // A sample rate of 0 is replaced by the section's play speed near the end of this
                // method.
                voiceSection.SampleRate = SampleRateStringToSampleRate(ReadString(0, false));
            }
            foreach (NY3VoiceSection voiceSection in VoiceSections)
            {
                voiceSection.Factor = FactorIndexToFactorString(ReadByte(0, false));
            }
            // File-wide totals follow the per-section fields; usedRom later picks one of the two
            // by version.
            SourceLength = ReadUInt32(3);
            RomSize = ReadUInt32(3);
            // ### MuteSection 對應大小 (三個Byte)
            foreach (MuteSection muteSection in MuteSections)
            {
                muteSection.MuteLength = ReadUInt32(3);
            }
            foreach (MuteSection muteSection in MuteSections)
            {
                muteSection.PlaySpeed = PlaySpeedIndexToPlaySpeed(ReadByte(0, false));
            }

            foreach (NY3CBStep step in Sentences[Core.Options.StepTableType.OKY1].Cast<NY3CBStep>())
            {
                step.Sentence = ReadByte(0, false);
            }
            foreach (NY3CBStep step in Sentences[Core.Options.StepTableType.OKY1].Cast<NY3CBStep>())
            {
                // The section string sets SectionType and SectionIndex, which the ROM scan below
                // uses to skip mute steps and to key scanned sections.
                SetSection(step, ReadString(0, false));
            }
            foreach (NY3CBStep step in Sentences[Core.Options.StepTableType.OKY1].Cast<NY3CBStep>())
            {
                step.PlaySpeed = PlaySpeedIndexToPlaySpeed(ReadByte(0, false));
            }
            foreach (NY3CBStep step in Sentences[Core.Options.StepTableType.OKY1].Cast<NY3CBStep>())
            {
                // Each step carries three output strings, for IO1, IO2 and OKY1, read in that
                // order and trimmed.
                step.OutputSignal[Core.Options.PinType.IO1] = ReadString(0, false).Trim();
                step.OutputSignal[Core.Options.PinType.IO2] = ReadString(0, false).Trim();
                step.OutputSignal[Core.Options.PinType.OKY1] = ReadString(0, false).Trim();
            }

            // ### OKY1 對應的句數錨點
            Range[Core.Options.StepTableType.OKY1] = ReadByte(0, false) - 1;
            // The stored byte is one above the range: 0 gives -1, 5 gives 4, and 255 gives 254,
            // which is also set to -1, so both 0 and 255 mean no anchor.
            if (Range[Core.Options.StepTableType.OKY1] == 254)
            {
                Range[Core.Options.StepTableType.OKY1] = -1;
            }
            // ### PinType 對應的句數錨點
            foreach (KeyValuePair<Core.Options.PinType, IRange> kv in Pin_Sentence)
            {
                ((NYRange)kv.Value).Range = ReadByte(0, false) - 1;
                // Pins use the same encoding, read in the enumeration order of the pin types added
                // above.
                if (((NYRange)kv.Value).Range == 254)
                {
                    ((NYRange)kv.Value).Range = -1;
                }
            }

            // ### POP 對應的句數錨點
            POP_Sentence = new NYRange();
            ((NYRange)POP_Sentence).Range = ReadByte(0, false) - 1;
            // The POP anchor uses the same encoding, and POP_Sentence is created even when it ends
            // as -1.
            if (((NYRange)POP_Sentence).Range == 254)
            {
                ((NYRange)POP_Sentence).Range = -1;
            }

            // For mask chips the ROM body comes from the chip's own part number, otherwise from
            // the recommended mask for the series and body id; its VoiceAlignment is the unit that
            // section sizes are rounded to.
            long MaskBodyID = GetMaskBodyId;
            NY3MaskRom maskRom = (NY3MaskRom)MaskRomManager.GetBody(Chip.IsMaskChip ? Chip.MaskPN : BinFileManager.RecommendedMask(ChipSeries, MaskBodyID, false));
            int sectionAlign = maskRom.VoiceAlignment;
            // Maps a voice section index to its scanned value (Item1) and a second value that
            // starts at 0.
            Dictionary<int, Tuple<int, int>> scannedSections = new Dictionary<int, Tuple<int, int>>();

            // Only product versions 2.0 through 2.20 inclusive scan the voice data; other versions
            // use the header sizes alone.
            if (ProductVersion.CompareTo(2, 0) >= 0 && ProductVersion.CompareTo(2, 20) <= 0)
            {
                using (var stream = new BinaryReader(new MemoryStream(EvData.ToArray())))
                {
                    // Scanning starts at offset 1024 of a copy of EvData and moves forward in
                    // eight-byte records, one match for each voice step in step order.
                    stream.BaseStream.Position = 1024;
                    foreach (NY3CBStep step in Sentences[Core.Options.StepTableType.OKY1].OfType<NY3CBStep>())
                    {
                        // 靜音就略過，不處理
                        if (step.SectionType == 1)
                            continue;

                        // Seeding the buffer with all 0xFF and isLoop with true forces at least
                        // one read.
                        byte[] datas = Enumerable.Repeat((byte)0xFF, 8).ToArray();
                        bool isLoop = true;
                        // Records that are all 0xFF, or whose byte 4 has bit 2 clear, are skipped;
                        // the loop stops at the first other record that has that bit set.
                        while (datas.All(item => item == 0xFF) || isLoop)
                        {
                            datas = stream.ReadBytes(8);
                            isLoop = (datas[4] >> 2 & 0x01) == 0;
                        }

                        int section = 0;
                        for (int index = 0; index < 3; index++)
                        {
                            // The low nibbles of bytes 5, 6 and 7 go to bits 7, 11 and 15: nibbles
                            // 1, 2 and 3 give 128 + 4096 + 98304 = 102528.
                            section |= (datas[index + 5] & 15) << (index * 4 + 7);
                        }
                        // A record is consumed for every voice step, but only the first step
                        // naming a section stores its value.
                        if (!scannedSections.ContainsKey(step.SectionIndex))
                            scannedSections.Add(step.SectionIndex, Tuple.Create(section, 0));
                    }
                }
                // After CalculateSectionRomSize, a nonzero second value is used below as that
                // section's ROM size.
                CalculateSectionRomSize(scannedSections);
            }

            for (int indexVoiceSection = 0; indexVoiceSection < VoiceSections.Count; indexVoiceSection++)
            {
                // The section's size now includes its base mute; TestJumpRomSize keeps that sum
                // and JumpRomSize also adds MuteLength.
                VoiceSections[indexVoiceSection].RomSize = VoiceSections[indexVoiceSection].RomSize + VoiceSections[indexVoiceSection].BaseMute;
                VoiceSections[indexVoiceSection].TestJumpRomSize = VoiceSections[indexVoiceSection].RomSize;
                VoiceSections[indexVoiceSection].JumpRomSize = VoiceSections[indexVoiceSection].RomSize + VoiceSections[indexVoiceSection].MuteLength;
                // A scanned size is used when it is nonzero and the section itself is not empty;
                // otherwise the size is rounded up to the alignment.
                if (scannedSections.ContainsKey(indexVoiceSection) && scannedSections[indexVoiceSection].Item2 != 0 && VoiceSections[indexVoiceSection].TestJumpRomSize != 0)
                {
                    VoiceSections[indexVoiceSection].RomSize = scannedSections[indexVoiceSection].Item2;
                }
                else if (VoiceSections[indexVoiceSection].RomSize % sectionAlign != 0)
                {
                    // Rounds up to the next multiple: with an alignment of 512, a size of 1000
                    // gains 24 and becomes 1024, giving SectionRomCount 2.
                    VoiceSections[indexVoiceSection].RomSize += sectionAlign - (VoiceSections[indexVoiceSection].RomSize % sectionAlign);
                }
                VoiceSections[indexVoiceSection].SectionRomCount = VoiceSections[indexVoiceSection].RomSize / sectionAlign;
            }

            // Version 2.0 and later report the source length total as used ROM; older versions
            // report the ROM size total.
            ulong usedRom = ProductVersion.CompareTo(2, 0) >= 0 ? SourceLength : RomSize;
            // Without OTP data the figure is 0; otherwise it is twice the OTP length beyond 4224
            // bytes, so 5248 bytes gives 2048.
            long recommendedUsedRom = OtpData == null || OtpData.Length == 0 ? 0 : ((OtpData.Length - 4224) * 2);

            // Mask chips show the header figure as used ROM and the OTP-based figure as
            // recommended; other chips swap the two.
            QSpeechBinFileInfo = new NY3BinFileBaseInfo()
            {
                UsedRom = Chip.IsMaskChip ? (long)usedRom : recommendedUsedRom,
                RecommendedUsedRom = Chip.IsMaskChip ? recommendedUsedRom : (long)usedRom,
            };

            foreach (NY3VoiceSection voiceSection in VoiceSections.Where(voiceSection => voiceSection.SampleRate == 0))
            {
                voiceSection.SampleRate = voiceSection.PlaySpeed;
            }

            // The check runs only for versions 2.0 through 2.20, after the aligned sizes are
            // final; a failure rejects the file as BIN_FILE_OLD.
            if (ProductVersion.CompareTo(2, 0) >= 0 && ProductVersion.CompareTo(2, 20) <= 0 && !VerifySectionRomSize(sectionAlign))
            {
                throw new FaultException<BinFileErrorCode>(BinFileErrorCode.BIN_FILE_OLD);
            }
        }

        private int PlaySpeedIndexToPlaySpeed(int index)
        {
            // Version 2.0 and later use a different speed table from older files; for example,
            // index 10 gives 8000 from 2.0 on and 9600 before.
            if (ProductVersion.CompareTo(2, 0) >= 0)
            {
                switch (index)
                {
                    case 00: return 24000;
                    case 01: return 20000;
                    case 02: return 17100;
                    case 03: return 15000;
                    case 04: return 13300;
                    case 05: return 12000;
                    case 06: return 10900;
                    case 07: return 10000;
                    case 08: return 9200;
                    case 09: return 8600;
                    case 10: return 8000;
                    case 11: return 7500;
                    case 12: return 7100;
                    case 13: return 6700;
                    case 14: return 6300;
                    case 15: return 6000;
                    case 16: return 5700;
                    case 17: return 5500;
                    case 18: return 5200;
                    case 19: return 5000;
                    case 20: return 4800;
                    case 21: return 4600;
                    case 22: return 4400;
                    case 23: return 4300;
                    case 24: return 4100;
                    case 25: return 4000;
                    case 26: return 3900;
                    case 27: return 3800;
                    // Indexes above 27 clamp to the last table entry.
                    default: return 3800;
                };
            }
            else
            {
                switch (index)
                {
                    case 00: return 28800;
                    case 01: return 24000;
                    case 02: return 20600;
                    case 03: return 18000;
                    case 04: return 16000;
                    case 05: return 14400;
                    case 06: return 13100;
                    case 07: return 12000;
                    case 08: return 11100;
                    case 09: return 10300;
                    case 10: return 9600;
                    case 11: return 9000;
                    case 12: return 8500;
                    case 13: return 8000;
                    case 14: return 7600;
                    case 15: return 7200;
                    case 16: return 6900;
                    case 17: return 6500;
                    case 18: return 6300;
                    case 19: return 6000;
                    case 20: return 5800;
                    case 21: return 5500;
                    case 22: return 5300;
                    case 23: return 5100;
                    case 24: return 5000;
                    case 25: return 4800;
                    case 26: return 4600;
                    case 27: return 4500;
                    // Older versions clamp the same way, to their own last entry.
                    default: return 4500;
                };
            }
        }
        private string FactorIndexToFactorString(byte factor)
        {
            // The stored index runs opposite to the enum: index n maps to 0x0D minus n, so 0x0
            // gives 0x0D and 0xC gives 0x01; any other index falls back to 0x06, the same as index
            // 7.
            switch (factor)
            {
                case 0x0: return ((Quaneno.Core.VoiceEncodingFactor)0x0D).GetDescription();
                case 0x1: return ((Quaneno.Core.VoiceEncodingFactor)0x0C).GetDescription();
                case 0x2: return ((Quaneno.Core.VoiceEncodingFactor)0x0B).GetDescription();
                case 0x3: return ((Quaneno.Core.VoiceEncodingFactor)0x0A).GetDescription();
                case 0x4: return ((Quaneno.Core.VoiceEncodingFactor)0x09).GetDescription();
                case 0x5: return ((Quaneno.Core.VoiceEncodingFactor)0x08).GetDescription();
                case 0x6: return ((Quaneno.Core.VoiceEncodingFactor)0x07).GetDescription();
                case 0x7: return ((Quaneno.Core.VoiceEncodingFactor)0x06).GetDescription();
                case 0x8: return ((Quaneno.Core.VoiceEncodingFactor)0x05).GetDescription();
                case 0x9: return ((Quaneno.Core.VoiceEncodingFactor)0x04).GetDescription();
                case 0xA: return ((Quaneno.Core.VoiceEncodingFactor)0x03).GetDescription();
                case 0xB: return ((Quaneno.Core.VoiceEncodingFactor)0x02).GetDescription();
                case 0xC: return ((Quaneno.Core.VoiceEncodingFactor)0x01).GetDescription();
                default: return ((Quaneno.Core.VoiceEncodingFactor)0x06).GetDescription();
            }
        }
        private void SetSection(NY3CBStep step, string section)
        {
            // V is tested before M, so a string holding both counts as voice; "V12" gives type 0
            // and index 12, while "M3" gives type 1 and index 3.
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
                // A string with neither letter stops parsing with an exception.
                throw new Exception("不明的 Section 形態");
            }
            // What remains after removing the letter must be a decimal integer, or Convert.ToInt32
            // throws.
            step.SectionIndex = Convert.ToInt32(section);
        }
        protected override void SpecialOptionSetting()
        {
            base.SpecialOptionSetting();
            SetFrequencyOption();

            // Marks sentence ends: the last step of each table, and every step whose next step has
            // a different Sentence. With sentences 0, 0, 1 the second and third steps are ends.
            foreach (var stepTable in Sentences)
            {
                NY3CBStep lastStep = null;
                foreach (NY3CBStep step in stepTable.Value.Cast<NY3CBStep>())
                {
                    if (stepTable.Value.IndexOf(step) == stepTable.Value.Count - 1)
                    {
                        step.IsEnd = true;
                    }
                    if (lastStep != null && lastStep.Sentence != step.Sentence)
                    {
                        lastStep.IsEnd = true;
                    }
                    lastStep = step;
                }
            }
            // Pin ranges are applied only to pins the view defines, using the First sentences
            // mode.
            foreach (var pin_Sentence in QSpeechBinFile.Pin_Sentence.Where(pin_Sentence => BaseViewBinFile.Pins.ContainsKey(pin_Sentence.Key))) {
                ((Pin)BaseViewBinFile.Pins[pin_Sentence.Key]).SetRange(pin_Sentence.Value, Core.Options.SentencesModeType.First);
            }
            // The OKY1 step-table anchor is applied to the OKY1 pin only when the view has that
            // pin.
            foreach (KeyValuePair<Core.Options.StepTableType, int> range in QSpeechBinFile.Range.Where(range => range.Key == Core.Options.StepTableType.OKY1).Where(range => BaseViewBinFile.Pins.ContainsKey(Core.Options.PinType.OKY1))) {
                ((Pin)BaseViewBinFile.Pins[Core.Options.PinType.OKY1]).SetRange(range.Value, Core.Options.StepTableType.OKY1, Core.Options.SentencesModeType.First);
            }

            BaseViewBinFile.Option.Add(OptionItem.MaxSentenceCount, this.MaxSentenceCount, (long)MaxSentenceCount);
            BaseViewBinFile.Option.Add(OptionItem.OneWireKey, Core.Options.PinType.OKY1, 0);
            BaseViewBinFile.Option.Add(OptionItem.TotalRom, EvData.Length, (long)EvData.Length, "0x{0:X}");
            BaseViewBinFile.Option.Add(OptionItem.UsedRom, QSpeechBinFile.QSpeechBinFileInfo.UsedRom, QSpeechBinFile.QSpeechBinFileInfo.UsedRom, "{0:X}");
            BaseViewBinFile.Option.Add(OptionItem.RecommendedUsedRom, QSpeechBinFile.QSpeechBinFileInfo.RecommendedUsedRom, QSpeechBinFile.QSpeechBinFileInfo.RecommendedUsedRom, "{0:X}");
            BaseViewBinFile.Option.Add(OptionItem.POP_Sentence, ((NYRange)QSpeechBinFile.POP_Sentence).Range, (long)((NYRange)QSpeechBinFile.POP_Sentence).Range);
            // The stored number is 1 when the POP step table type is the enum's zero value, and 0
            // otherwise.
            BaseViewBinFile.Option.Add(OptionItem.POP_Sentence_StepTableType, ((NYRange)QSpeechBinFile.POP_Sentence).StepTableType, (long)((int)((NYRange)QSpeechBinFile.POP_Sentence).StepTableType != 0 ? 0 : 1));

            // Checksum reading is reported as unsupported for this layout.
            BaseViewBinFile.Option.Add(OptionItem.SupportReadCodeChecksum, false, 0);
        }
        #endregion Method Override

        #region Implement

        #region Property

        /// <summary>
        /// Returns a new view object on each access.
        /// </summary>
        protected override IBinFile GetIBinFile => new NY3CBViewBinFile(this);

        #endregion Property

        #region Readonly Constants

        protected override int MaxVoiceSectionCount => int.MaxValue;

        protected override int MaxMuteSectionCount => int.MaxValue;

        /// <summary>
        /// 14 when the OneWire option exists and is 0; 32 otherwise, including when the option is
        /// missing.
        /// </summary>
        protected override int MaxSentenceCount => BinFile.TryGetOption(OptionItem.OneWire, out Option<Core.Options.SwitchType> option) && (int)option.Value == 0 ? 14 : 32;

        protected override int MaxStepCount => int.MaxValue;

        /// <summary>
        /// A new register map is created on each access.
        /// </summary>
        protected override BaseOptionRegister OptionRegister => new Quaneno.Bin.Map.Map_NY3CB_OptionRegister();

        protected override Dictionary<Core.Options.PinType, BaseOptionRegister> PinsOptionRegister => new Quaneno.Bin.Map.Map_NY3CB_PinsOptionRegister();

        #endregion

        #endregion
    }
}
