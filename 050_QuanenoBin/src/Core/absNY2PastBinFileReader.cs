/*
 * Reads a chip bin image from a stream and turns it into the header details, the voice and MIDI
 * section lists, the option values and the per-step sentences that the view object shows. The
 * constructor runs a fixed sequence of readers, and the format byte picks one of two header
 * layouts: a newer table of 64-byte section entries at offset 34, or an older one at offset 22
 * with fixed-offset strings. The two SetSentence overloads decode 8-byte or 16-byte step records
 * and match each step back to a section entry. Most readers save the stream position and restore
 * it on return; ReadQuanenoInfo and SetSentence leave it moved.
 */
namespace Quaneno.Bin.Core
{
    using Quaneno.Bin.Core.Options;
    using Quaneno.Bin.Factory;
    using Quaneno.Core;
    using Quaneno.Util;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text;

    /// <summary>
    /// Base reader for this chip family. Derived classes supply the step object, the special
    /// options and the matrix sentence kinds, and the constructor runs the whole read using them.
    /// </summary>
    internal abstract class absNY2PastBinFileReader : PastBaseBinFileReader, IRiffBinFile, IQToneBinFile
    {
        /// <summary>
        /// Pairs of (number parsed from the section tag, voice section), sorted by that number.
        /// SetSentence and ChangeSectionIndex use the list position to turn a tag number into an
        /// index into VoiceSections.
        /// </summary>
        private List<Tuple<int, NY2VoiceSection>> _voiceSectionSorts;
        /// <summary>
        /// Same as the voice list, for MIDI sections. It is filled by ReadInformationBlock, so
        /// SetSentence only finds indexes once that reader has run.
        /// </summary>
        private List<Tuple<int, MidiSection>> _midiSectionSorts;

        /// <summary>
        /// Null when the constructor gets no information tuple. ReadBinFileInfo checks its FileId
        /// to set the limit flag.
        /// </summary>
        public BinFileLimitInfo LimitInfo { get; protected set; }

        public QuanenoRiffFileInfo QuanenoInfo { get; protected set; }

        /// <summary>
        /// Built by ReadBinFileInfo from the chip name, a 24-bit EV data checksum, the series and
        /// the stored description.
        /// </summary>
        public BinFileInfo BinFileInfo { get; protected set; }

        /// <summary>
        /// Holds the summed ROM size of all voice and MIDI sections. Both the used and the
        /// recommended values get the same sum.
        /// </summary>
        public NY2BinFileBaseInfo QToneBinFileInfo { get; protected set; }

        /// <summary>
        /// Kept in ascending tag-number order, not file-table order, so step SectionIndex values
        /// point into this order.
        /// </summary>
        public List<NY2VoiceSection> VoiceSections { get; protected set; }

        public List<MidiSection> MidiSections { get; protected set; }

        public List<NY2MuteSection> MuteSections { get; protected set; }

        public List<NY2MuteSection> MuteSection { get; protected set; }

        /// <summary>
        /// Has one empty list per step table type of the chip series, created before any reading;
        /// the _2nd dictionary is a parallel set.
        /// </summary>
        public Dictionary<StepTableType, List<IStep>> Sentences { get; protected set; }

        public Dictionary<StepTableType, List<IStep>> Sentences_2nd { get; protected set; }

        /// <summary>
        /// Each step table type starts at -1 in both this and the _2nd dictionary.
        /// </summary>
        public Dictionary<StepTableType, int> Range { get; protected set; }

        public Dictionary<StepTableType, int> Range_2nd { get; protected set; }

        /// <summary>
        /// Has one empty range per pin type of the chip series, set up the same way for the _2nd
        /// dictionary.
        /// </summary>
        public Dictionary<PinType, IRange> Pin_Sentence { get; protected set; }

        public Dictionary<PinType, IRange> Pin_Sentence_2nd { get; protected set; }

        public IRange Jump_Sentence { get; protected set; }

        public IRange Jump_Sentence_2nd { get; protected set; }

        public IRange POP_Sentence { get; protected set; }

        public IRange POP_Sentence_2nd { get; protected set; }

        /// <summary>
        /// Keyed by the derived class's MatrixSentenceTypes, each starting as an empty range.
        /// </summary>
        public Dictionary<MatrixSentenceType, IRange> Matrix_Sentence { get; protected set; }

        public Dictionary<MatrixSentenceType, IRange> Matrix_Sentence_2nd { get; protected set; }

        /// <summary>
        /// Fixed at 8000. SetFrequencyOption stores this value and ten times it as the raw option
        /// value.
        /// </summary>
        protected double Frequency => 8000;

        protected internal ProductVersion ProductVersion { get; protected set; }

        /// <summary>
        /// Evaluated on each access by reading the byte at offset 11 of the information block
        /// again. Values of 3 or more select the newer section table layout everywhere in this
        /// class.
        /// </summary>
        protected int FormatVar => ReadByte(InformationBlockShift + 11, true);

        /// <summary>
        /// Null when BinFile does not implement IQToneBinFile.
        /// </summary>
        protected IQToneBinFile QToneBinFile => BinFile as IQToneBinFile;

        /// <summary>
        /// Opens the named file for reading and passes no information tuple. So LimitInfo stays
        /// null, FileSize keeps the base value and the checksum reader gets uint.MaxValue.
        /// </summary>
        internal absNY2PastBinFileReader(string fileName)
            : this(File.OpenRead(fileName), null) { }

        /// <summary>
        /// The optional tuple gives the limit info, an expected checksum and a file size that
        /// overrides the base FileSize. The collections are created and keyed before any file data
        /// is read.
        /// </summary>
        internal absNY2PastBinFileReader(Stream inStream, Tuple<BinFileLimitInfo, uint, long> information = null)
            : base(inStream)
        {
            this.Range = new Dictionary<StepTableType, int>();
            this.Range_2nd = new Dictionary<StepTableType, int>();
            this.Sentences = new Dictionary<StepTableType, List<IStep>>();
            this.Sentences_2nd = new Dictionary<StepTableType, List<IStep>>();
            this.Jump_Sentence = new NYRange();
            this.Jump_Sentence_2nd = new NYRange();
            this.POP_Sentence = new NYRange();
            this.POP_Sentence_2nd = new NYRange();
            this.Pin_Sentence = new Dictionary<PinType, IRange>();
            this.Pin_Sentence_2nd = new Dictionary<PinType, IRange>();
            this.Matrix_Sentence = new Dictionary<MatrixSentenceType, IRange>();
            this.Matrix_Sentence_2nd = new Dictionary<MatrixSentenceType, IRange>();
            // The keys come from the chip series alone, so every dictionary has an entry for each
            // supported table or pin before a derived class looks one up.
            foreach (StepTableType stepTableType in ChipSeriesFactory.StepTableTypes(ChipSeries))
            {
                this.Sentences.Add(stepTableType, new List<IStep>());
                this.Sentences_2nd.Add(stepTableType, new List<IStep>());
                this.Range.Add(stepTableType, -1);
                this.Range_2nd.Add(stepTableType, -1);
            }
            foreach (PinType pinType in ChipSeriesFactory.PinTypes(ChipSeries))
            {
                this.Pin_Sentence.Add(pinType, new NYRange());
                this.Pin_Sentence_2nd.Add(pinType, new NYRange());
            }
            // MatrixSentenceTypes is abstract and is called here while the base part of the object
            // is being built. A derived override runs before that derived class's constructor
            // body, so it must not depend on state set there.
            foreach (MatrixSentenceType key in MatrixSentenceTypes)
            {
                this.Matrix_Sentence.Add(key, new NYRange());
                this.Matrix_Sentence_2nd.Add(key, new NYRange());
            }
            // Saved so the checksum reader below starts from the position the stream had on entry,
            // whatever the readers in between leave behind.
            long position = this.BinaryReader.BaseStream.Position;
            this.LimitInfo = information?.Item1;
            // The tuple's size wins. Without a tuple the base value is kept.
            this.FileSize = information?.Item3 ?? this.FileSize;
            // Order matters: EV data must exist before ReadBinFileInfo sums it, sections must be
            // read before the view file is built, and the view file must exist before options are
            // added to BaseViewBinFile.
            ReadEvData();
            ReadOtpData();
            ReadBinFileInfo();
            ReadQuanenoInfo();
            ReadInformationBlock();
            // The view file takes this reader, so it sees the sections and header data read above.
            this.BinFile = new NY2ViewBinFile(this);
            // Options and pin options are both parsed from the EV data bytes before the derived
            // class adds its special options, then frequency, then voltage.
            this.AnalysisOption(this.EvData);
            this.AnalysisPinsOption(this.EvData);
            SpecialOptionSetting();
            SetFrequencyOption();
            SetVddVoltageOption();
            this.BinaryReader.BaseStream.Position = position;
            // uint.MaxValue is passed when no expected checksum was given.
            ReadFileChecksum(information?.Item2 ?? uint.MaxValue);
        }

        /// <summary>
        /// Builds BinFileInfo. In the newer layout the description is the first string after the
        /// voltage byte; in the older layout it is a 39-byte field at a fixed offset.
        /// </summary>
        private void ReadBinFileInfo()
        {
            long position = this.BinaryReader.BaseStream.Position;
            // Adds every EV data byte into an unsigned 32-bit sum, which wraps on overflow. Only
            // the low 24 bits are kept below.
            uint checksum = ((IEnumerable<byte>)this.EvData).Aggregate(0U, (sum, evByte) => sum + (uint)evByte);
            string description;
            if (this.FormatVar >= 3)
            {
                // The string area starts 43 bytes past the table count step, for example with 3
                // sections at information block offset 43 + 192 = 235, nine bytes after the
                // voltage byte at 226.
                description = ReadNY2String(this.InformationBlockShift + ReadByte(this.InformationBlockShift + 33, true) * 64 + 43, true);
            }
            else
            {
                // The old layout has the voltage byte at 2070 (8214 for NY2E015), this 39-byte
                // description right after it at 2071, and the 40-byte version field at 2110, where
                // the description ends.
                this.BinaryReader.BaseStream.Position = this.InformationBlockShift + (this.ChipSeries == ChipSeries.NY2E015 ? 8215 : 2071);
                byte[] bytes = this.BinaryReader.ReadBytes(39);
                // NUL padding is removed anywhere in the field, not just at the end.
                description = Encoding.UTF8.GetString(bytes).Replace("\0", string.Empty);
            }
            this.BinaryReader.BaseStream.Position = position;
            // Masks to 24 bits and prints 6 upper-case hex digits, for example a sum of 0x12345678
            // gives "345678".
            this.BinFileInfo = new BinFileInfo(this.ChipName, string.Format("{0:X6}", checksum & 16777215U), this.ChipSeries, description);
            string fileId = this.LimitInfo?.FileId;
            // Any non-empty FileId marks the file as limited. A null LimitInfo or an empty id
            // leaves the flag as constructed.
            if (!string.IsNullOrEmpty(fileId))
            {
                this.BinFileInfo.Limit = true;
            }
        }

        /// <summary>
        /// Copies the first N bytes of the stream into EvData, where N is a 4-byte value at
        /// information block offset 15.
        /// </summary>
        private void ReadEvData()
        {
            long position = this.BinaryReader.BaseStream.Position;
            int evDataLength = ReadInt32(this.InformationBlockShift + 15, 4);
            // A negative length or one larger than the whole stream is rejected before the array
            // is allocated.
            if (evDataLength < 0 || evDataLength > this.BinaryReader.BaseStream.Length)
            {
                throw new InvalidDataException("EV data length is out of range.");
            }
            this.EvData = new byte[evDataLength];
            // The EV data always starts at byte 0 of the stream, whatever the information block
            // offset.
            this.BinaryReader.BaseStream.Position = 0L;
            this.BinaryReader.BaseStream.Read(this.EvData, 0, this.EvData.Length);
            this.BinaryReader.BaseStream.Position = position;
        }

        /// <summary>
        /// Only the newer layout has OTP data: a 4-byte address at offset 21 and a 4-byte length at
        /// offset 27. For older formats OtpData is left untouched.
        /// </summary>
        private void ReadOtpData()
        {
            long position = this.BinaryReader.BaseStream.Position;
            if (this.FormatVar >= 3)
            {
                int otpDataLength = ReadInt32(this.InformationBlockShift + 27, 4);
                int otpDataAddress = ReadInt32(this.InformationBlockShift + 21, 4);
                long streamLength = this.BinaryReader.BaseStream.Length;
                // Comparing length with stream length minus address avoids adding the two. For
                // example, address 1000 and length 500 in a 1400-byte stream fails because 500 >
                // 400.
                if (otpDataLength < 0 || otpDataAddress < 0 || otpDataAddress > streamLength || otpDataLength > streamLength - otpDataAddress)
                {
                    throw new InvalidDataException("OTP data range is out of range.");
                }
                this.OtpData = new byte[otpDataLength];
                this.BinaryReader.BaseStream.Position = otpDataAddress;
                this.BinaryReader.BaseStream.Read(this.OtpData, 0, this.OtpData.Length);
            }
            this.BinaryReader.BaseStream.Position = position;
        }

        /// <summary>
        /// Thin wrapper so the readers below can read the next string in sequence with no
        /// arguments.
        /// </summary>
        protected string ReadString(long position = 0L, bool isAbsolutePosition = false) => ReadNY2String(position, isAbsolutePosition);

        /// <summary>
        /// Sets ProductVersion and QuanenoInfo. In the newer layout the version is the second
        /// string of the string area; the first, the description, is read and dropped.
        /// </summary>
        protected void ReadQuanenoInfo()
        {
            if (FormatVar >= 3)
            {
                // Same start address that ReadBinFileInfo uses for the description. This reader
                // does not restore the stream position afterwards.
                this.BinaryReader.BaseStream.Position = this.InformationBlockShift + ReadByte(this.InformationBlockShift + 33, true) * 64 + 43;
                ReadString();
                // A version string that does not parse falls back to 0.00.0.00.
                this.ProductVersion = ParseFactory.ParseVersionString(ReadString(), new ProductVersion("0", "00", "0", "00"));
            }
            else
            {
                // Old layout: a 40-byte NUL-padded version field right after the 39-byte
                // description.
                this.BinaryReader.BaseStream.Position = this.InformationBlockShift + (this.ChipSeries == ChipSeries.NY2E015 ? 8254 : 2110);
                byte[] bytes = this.BinaryReader.ReadBytes(40);
                this.ProductVersion = ParseFactory.ParseVersionString(Encoding.UTF8.GetString(bytes).Replace("\0", string.Empty), new ProductVersion("0", "00", "0", "00"));
            }
            // The file-info object is built from constants here, not from file data.
            this.QuanenoInfo = new QuanenoRiffFileInfo(new QuanenoRiffFileInfo.QuanenoRiffFileType(FileType.ProductDll), true, 1, 1, (AssemblyProductAttribute)null, (QuanenoRiffFileInfo.QuanenoRiffFileVersion)null);
        }

        /// <summary>
        /// Reads every section entry, numbers the sections, sorts them by tag number, sums their
        /// ROM sizes and works out each section's ROM unit count.
        /// </summary>
        private void ReadInformationBlock()
        {
            long position = this.BinaryReader.BaseStream.Position;
            this.VoiceSections = new List<NY2VoiceSection>();
            this.MidiSections = new List<MidiSection>();
            this.MuteSections = new List<NY2MuteSection>();
            var voiceSections = new Dictionary<int, NY2VoiceSection>();
            var midiSections = new Dictionary<int, MidiSection>();
            long usedRom = 0L;
            if (this.FormatVar >= 3)
            {
                // Newer layout: the entry count is one byte at offset 33 and entries start at
                // offset 34, 64 bytes apart.
                byte sectionCount = ReadByte(this.InformationBlockShift + 33, true);
                int sectionAddress;
                for (int i = 0; i < (int)sectionCount; i++)
                {
                    sectionAddress = this.InformationBlockShift + 34 + 64 * i;
                    SetNewSection(sectionAddress, voiceSections, midiSections);
                }
            }
            else
            {
                // Older layout: the count byte is at offset 21 and entries start at offset 22,
                // with the same 64-byte stride.
                byte pastSectionCount = ReadByte(this.InformationBlockShift + 21, true);
                int sectionAddress;
                for (int i = 0; i < (int)pastSectionCount; i++)
                {
                    sectionAddress = this.InformationBlockShift + 22 + 64 * i;
                    SetPastSection(sectionAddress, voiceSections, midiSections);
                }
            }
            // SectionId numbering runs in three passes: voice sections with non-zero ROM size
            // first, then all MIDI sections, then zero-size voice sections, each pass in
            // dictionary enumeration order. For example, V0 (size 100), V1 (size 0) and T0 get 0,
            // 2 and 1.
            int sectionId = 0;
            foreach (var voiceSection in voiceSections.Where(voiceSection => voiceSection.Value.RomSize != 0))
            {
                voiceSection.Value.SectionId = sectionId;
                sectionId++;
            }
            foreach (var midiSection in midiSections)
            {
                midiSection.Value.SectionId = sectionId;
                sectionId++;
            }
            foreach (var zeroSizeVoiceSection in voiceSections.Where(voiceSection => voiceSection.Value.RomSize == 0))
            {
                zeroSizeVoiceSection.Value.SectionId = sectionId;
                sectionId++;
            }
            this._voiceSectionSorts = new List<Tuple<int, NY2VoiceSection>>();
            // Sorting by tag number fixes the public list order and the index mapping that later
            // steps rely on.
            foreach (var voiceSectionPair in from pair in voiceSections orderby pair.Key select pair)
            {
                this._voiceSectionSorts.Add(Tuple.Create(voiceSectionPair.Key, voiceSectionPair.Value));
            }
            foreach (var sortedVoiceSection in this._voiceSectionSorts)
            {
                this.VoiceSections.Add(sortedVoiceSection.Item2);
                usedRom += sortedVoiceSection.Item2.RomSize;
            }
            this._midiSectionSorts = new List<Tuple<int, MidiSection>>();
            foreach (var midiSectionPair in from pair in midiSections orderby pair.Key select pair)
            {
                this._midiSectionSorts.Add(Tuple.Create(midiSectionPair.Key, midiSectionPair.Value));
            }
            foreach (var sortedMidiSection in this._midiSectionSorts)
            {
                this.MidiSections.Add(sortedMidiSection.Item2);
                usedRom += sortedMidiSection.Item2.RomSize;
            }
            this.QToneBinFileInfo = new NY2BinFileBaseInfo
            {
                UsedRom = usedRom,
                RecommendedUsedRom = usedRom
            };
            // A mask chip uses its own mask part's alignment. Otherwise the alignment comes from
            // the mask recommended for the summed ROM size, so it depends on every section read
            // above.
            int voiceAlignment = Chip.IsMaskChip ? MaskRomManager.GetBody(Chip.MaskPN).VoiceAlignment : MaskRomManager.GetBody(BinFileManager.RecommendedMask(this.ChipSeries, usedRom, false)).VoiceAlignment;
            foreach (var voiceSection in this.VoiceSections)
            {
                // Integer division drops any remainder, for example a RomSize of 4600 with
                // alignment 512 gives 8.
                voiceSection.SectionRomCount = voiceSection.RomSize / voiceAlignment;
            }
            foreach (var midiSection in this.MidiSections)
            {
                midiSection.SectionRomCount = midiSection.RomSize / voiceAlignment;
            }
            this.BinaryReader.BaseStream.Position = position;
        }

        /// <summary>
        /// Decodes one older-layout entry into a voice or MIDI section and files it in the
        /// dictionary by the number in its 4-byte tag.
        /// </summary>
        private void SetPastSection(long sectionAddress, Dictionary<int, NY2VoiceSection> voiceSections, Dictionary<int, MidiSection> midiSections)
        {
            long position = this.BinaryReader.BaseStream.Position;
            this.BinaryReader.BaseStream.Position = sectionAddress;
            // The first four bytes are the tag, such as a letter followed by digits.
            // GetSectionType picks the kind from the letter.
            string section = Encoding.UTF8.GetString(this.BinaryReader.ReadBytes(4));
            if (this.GetSectionType(section) == 0)
            {
                // Fields are fixed offsets in the entry. RomSize doubles the stored value (1000
                // becomes 2000), TestJumpRomSize is the jump size minus the mute length, and
                // SourceLength is the field at 31 times the sample rate divided by 1000, for
                // example 500 × 8000 / 1000 = 4000.
                var voiceSection = new NY2VoiceSection
                {
                    PlaySpeed = ReadInt32(sectionAddress + 24L, 2),
                    RomSize = ReadInt32(sectionAddress + 27L, 4) * 2,
                    OtpRomSize = ReadInt32(sectionAddress + 27L, 4) * 2,
                    MuteLength = ReadInt32(sectionAddress + 35L, 4),
                    JumpRomSize = ReadInt32(sectionAddress + 39L, 4),
                    BaseMute = (byte)(ReadInt32(sectionAddress + 47L, 1) * 2),
                    SampleRate = ReadInt32(sectionAddress + 48L, 2),
                    TestJumpRomSize = ReadInt32(sectionAddress + 39L, 4) - ReadInt32(sectionAddress + 35L, 4),
                    Factor = this.FactorIndexToFactorString((byte)ReadInt32(sectionAddress + 26L, 1)),
                    SourceLength = ReadInt32(sectionAddress + 31L, 4) * ReadInt32(sectionAddress + 48L, 2) / 1000,
                    StartAddress = ReadInt32(sectionAddress + 43L, 4)
                };
                // In the older layout the file name sits inline in the entry as 15 NUL-padded
                // bytes after the tag.
                this.BinaryReader.BaseStream.Position = sectionAddress + 4L;
                voiceSection.FileName = Encoding.UTF8.GetString(this.BinaryReader.ReadBytes(15)).Replace("\0", string.Empty);
                // Removes only upper-case V and parses the rest, so "V012" becomes key 12. Convert
                // throws on other leftover characters, and Dictionary.Add throws on a repeated
                // number.
                voiceSections.Add(Convert.ToInt32(section.Replace("V", string.Empty)), voiceSection);
                // The section is already in the dictionary when this check throws; a jump size
                // that is not a multiple of 32, such as 48, rejects the file as old.
                if (voiceSection.JumpRomSize % 32L != 0L)
                {
                    throw new FaultException<BinFileErrorCode>(BinFileErrorCode.BIN_FILE_OLD);
                }
            }
            else
            {
                // MIDI sizes are not doubled, and TestJumpRomSize is the raw jump size with no
                // mute subtraction.
                var midiSection = new MidiSection
                {
                    PlayTempo = ReadInt32(sectionAddress + 24L, 2),
                    RomSize = ReadInt32(sectionAddress + 27L, 4),
                    OtpRomSize = ReadInt32(sectionAddress + 27L, 4),
                    JumpRomSize = ReadInt32(sectionAddress + 39L, 4),
                    Tempo = ReadInt32(sectionAddress + 48L, 2),
                    TestJumpRomSize = ReadInt32(sectionAddress + 39L, 4),
                    PlayTime = ReadInt32(sectionAddress + 31L, 4),
                    StartAddress = ReadInt32(sectionAddress + 43L, 4)
                };
                this.BinaryReader.BaseStream.Position = sectionAddress + 4L;
                midiSection.FileName = Encoding.UTF8.GetString(this.BinaryReader.ReadBytes(15)).Replace("\0", string.Empty);
                midiSections.Add(Convert.ToInt32(section.Replace("T", string.Empty)), midiSection);
            }
            this.BinaryReader.BaseStream.Position = position;
        }

        /// <summary>
        /// Same decoding as SetPastSection, except that the file name is found through a 4-byte
        /// pointer at entry offset 4 into the string area.
        /// </summary>
        private void SetNewSection(long sectionAddress, Dictionary<int, NY2VoiceSection> voiceSections, Dictionary<int, MidiSection> midiSections)
        {
            long position = this.BinaryReader.BaseStream.Position;
            this.BinaryReader.BaseStream.Position = sectionAddress;
            string section = Encoding.UTF8.GetString(this.BinaryReader.ReadBytes(4));
            if (GetSectionType(section) == 0)
            {
                var voiceSection = new NY2VoiceSection
                {
                    PlaySpeed = ReadInt32(sectionAddress + 24L, 2),
                    RomSize = ReadInt32(sectionAddress + 27L, 4) * 2,
                    OtpRomSize = ReadInt32(sectionAddress + 27L, 4) * 2,
                    MuteLength = ReadInt32(sectionAddress + 35L, 4),
                    JumpRomSize = ReadInt32(sectionAddress + 39L, 4),
                    BaseMute = (byte)(ReadInt32(sectionAddress + 47L, 1) * 2),
                    SampleRate = ReadInt32(sectionAddress + 48L, 2),
                    TestJumpRomSize = ReadInt32(sectionAddress + 39L, 4) - ReadInt32(sectionAddress + 35L, 4),
                    FileName = GetFileName(ReadInt32(sectionAddress + 4L, 4)),
                    Factor = this.FactorIndexToFactorString((byte)ReadInt32(sectionAddress + 26L, 1)),
                    SourceLength = ReadInt32(sectionAddress + 31L, 4) * ReadInt32(sectionAddress + 48L, 2) / 1000,
                    StartAddress = ReadInt32(sectionAddress + 43L, 4)
                };
                // Same key rule and same jump-size check as the older layout.
                voiceSections.Add(Convert.ToInt32(section.Replace("V", string.Empty)), voiceSection);
                if (voiceSection.JumpRomSize % 32L != 0L)
                {
                    throw new FaultException<BinFileErrorCode>(BinFileErrorCode.BIN_FILE_OLD);
                }
            }
            else
            {
                var midiSection = new MidiSection
                {
                    PlayTempo = ReadInt32(sectionAddress + 24L, 2),
                    RomSize = ReadInt32(sectionAddress + 27L, 4),
                    OtpRomSize = ReadInt32(sectionAddress + 27L, 4),
                    JumpRomSize = ReadInt32(sectionAddress + 39L, 4),
                    Tempo = ReadInt32(sectionAddress + 48L, 2),
                    TestJumpRomSize = ReadInt32(sectionAddress + 39L, 4),
                    FileName = GetFileName(ReadInt32(sectionAddress + 4L, 4)),
                    PlayTime = ReadInt32(sectionAddress + 31L, 4),
                    StartAddress = ReadInt32(sectionAddress + 43L, 4)
                };
                midiSections.Add(Convert.ToInt32(section.Replace("T", string.Empty)), midiSection);
            }
            this.BinaryReader.BaseStream.Position = position;
        }

        /// <summary>
        /// The tag counts as voice if it contains V or v anywhere, otherwise as MIDI if it contains
        /// T or t. V is checked first, so a tag with both is voice.
        /// </summary>
        protected byte GetSectionType(string section)
        {
            if (section.IndexOf("V", StringComparison.OrdinalIgnoreCase) != -1)
            {
                return 0;
            }
            if (section.IndexOf("T", StringComparison.OrdinalIgnoreCase) != -1)
            {
                return 1;
            }
            // Any other tag stops the read with an exception.
            throw new Exception("不明的 Section 形態");
        }

        /// <summary>
        /// The pointer is relative to the information block. Each file-name slot holds two strings
        /// and only the second is returned.
        /// </summary>
        protected string GetFileName(int fileNameAddress)
        {
            long position = this.BinaryReader.BaseStream.Position;
            this.BinaryReader.BaseStream.Position = this.InformationBlockShift + fileNameAddress;
            ReadString();
            string result = ReadString();
            this.BinaryReader.BaseStream.Position = position;
            return result;
        }

        /// <summary>
        /// Maps the one-byte encoding index from a section entry to the display text of the
        /// matching factor.
        /// </summary>
        private string FactorIndexToFactorString(byte factor)
        {
            switch (factor)
            {
                case 12:
                    return EnumEx.GetDescription(VoiceEncodingFactor.AsNY2Se);
                case 11:
                    return EnumEx.GetDescription(VoiceEncodingFactor.AsNY2E010);
                case 10:
                    return EnumEx.GetDescription(VoiceEncodingFactor.AsMSM6691);
                case 9:
                    return EnumEx.GetDescription(VoiceEncodingFactor.AsC009);
                case 8:
                    return EnumEx.GetDescription(VoiceEncodingFactor.AsMSMC162);
                case 7:
                    return EnumEx.GetDescription(VoiceEncodingFactor.AsMSMC158);
                case 6:
                    return EnumEx.GetDescription(VoiceEncodingFactor.AsMSMC154);
                case 5:
                    return EnumEx.GetDescription(VoiceEncodingFactor.AsMSMC154EX);
                case 4:
                    return EnumEx.GetDescription(VoiceEncodingFactor.AsD010);
                case 3:
                    return EnumEx.GetDescription(VoiceEncodingFactor.AsQT2);
                case 2:
                    return EnumEx.GetDescription(VoiceEncodingFactor.AsQT);
                case 1:
                    return EnumEx.GetDescription(VoiceEncodingFactor.AsD007);
                // Index 0 and anything above 12 fall back to the same text as index 6.
                default:
                    return EnumEx.GetDescription(VoiceEncodingFactor.AsMSMC154);
            }
        }

        /// <summary>
        /// Reads the voltage byte and adds it as an option. In both layouts only the value 69
        /// selects V45.
        /// </summary>
        protected void SetVddVoltageOption()
        {
            long position = this.BinaryReader.BaseStream.Position;
            if (this.FormatVar >= 3)
            {
                this.BinaryReader.BaseStream.Position = this.InformationBlockShift + 33;
                byte value = this.BinaryReader.ReadByte();
                // In format 3 and later the voltage byte directly follows the last 64-byte section
                // entry. The stored value 69 (0x45) selects 4.5V and any other value selects
                // 3.0V (0x30, 48). The raw byte is kept as the option value either way.
                this.BinaryReader.BaseStream.Position = this.InformationBlockShift + 34 + 64 * value;
                value = this.BinaryReader.ReadByte();
                this.BaseViewBinFile.Option.Add(OptionItem.Voltage, value == 69 ? VoltageType.V45 : VoltageType.V30, value, null);
            }
            else
            {
                // Older layout: the voltage byte sits just before the 39-byte description at a
                // fixed offset.
                this.BinaryReader.BaseStream.Position = this.InformationBlockShift + (this.ChipSeries == ChipSeries.NY2E015 ? 8214L : 2070L);
                byte voltage = this.BinaryReader.ReadByte();
                this.BaseViewBinFile.Option.Add(OptionItem.Voltage, voltage == 69 ? VoltageType.V45 : VoltageType.V30, voltage, null);
            }
            this.BinaryReader.BaseStream.Position = position;
        }

        /// <summary>
        /// Stores 8000 as the value and 80000 as the raw long value.
        /// </summary>
        protected void SetFrequencyOption() => this.BaseViewBinFile.Option.Add(OptionItem.Frequency, Frequency, (long)(Frequency * 10.0), null);

        /// <summary>
        /// Walks 8-byte step records starting at stepIndex and appends one step object per record
        /// until a record with the end flag set has been added, so the end record is included. Each
        /// step gets its section type, pin outputs, speed or tempo, and the index of the matching
        /// section in sorted order. Must run after ReadInformationBlock and after pin options
        /// exist.
        /// </summary>
        protected void SetSentence(byte sentenceIndex, byte stepIndex, List<IStep> sentences)
        {
            byte currentStepIndex = stepIndex;
            bool isEnd = false;
            while (!isEnd)
            {
                // GetStep is read once per record and the result is added to the list, so each
                // access must give a new object.
                var step = GetStep;
                step.IsEnd = IsEndStep(currentStepIndex);
                // Sentence numbers are stored 1-based.
                step.Sentence = sentenceIndex + 1;
                // This overload reads bit 2 of record byte 3, so the result is only ever 0 or 1.
                step.SectionType = GetSectionType(currentStepIndex);
                foreach (PinType pinType in step.PinTypes)
                {
                    // Each pin's raw 2-bit code is turned into text using that pin's output type
                    // and initial level, read from the view file's pin options.
                    step.OutputSignal[pinType] = GetOutputSignal(GetOutputSignalValue(currentStepIndex, pinType), step.SectionType, this.BaseViewBinFile.Pins[pinType].GetOption<PinOutputType>(OptionItem.PinOutputType).Value, this.BaseViewBinFile.Pins[pinType].GetOption<PinOutputType>(OptionItem.OutputInitial).Value);
                }
                // Both addresses are read for every step; the mute flag decides which one is used
                // to find the section.
                int voiceStartAddress = GetVoiceStartAddress(currentStepIndex);
                int muteEndAddress = GetMuteEndAddress(currentStepIndex);
                var isMuteSection = IsMuteSection(currentStepIndex);
                // Voice steps use the play-speed nibble, while other steps read envelope and tempo
                // from bits that overlap it, so only one reading is valid for a record.
                if (step.SectionType == 0)
                {
                    step.PlaySpeed = GetPlaySpeed(currentStepIndex);
                }
                else
                {
                    step.EnvelopeLength = GetEnvelopeLength(currentStepIndex);
                    step.Tempo = GetTempo(currentStepIndex);
                }
                // Both branches search the section table for an entry of the same kind as the
                // step. If none matches, SectionIndex keeps the value GetStep gave it.
                if (this.FormatVar >= 3)
                {
                    byte sectionCount = ReadByte(this.InformationBlockShift + 33, true);
                    if (!isMuteSection)
                    {
                        // Non-mute steps match on the entry's start address at offset 43 and take
                        // the first match in table order.
                        for (int i = 0; i < (int)sectionCount; i++)
                        {
                            int sectionAddress = this.InformationBlockShift + 34 + 64 * i;
                            this.BinaryReader.BaseStream.Position = sectionAddress;
                            string section = Encoding.UTF8.GetString(this.BinaryReader.ReadBytes(4));
                            if (GetSectionType(section) == step.SectionType)
                            {
                                int voiceStart = ReadInt32(sectionAddress + 43, 4);
                                ReadInt32(sectionAddress + 35, 4);
                                if (voiceStart == voiceStartAddress)
                                {
                                    // Strips both letters before parsing, so "T03" gives 3, which
                                    // the switch below turns into a sorted position.
                                    step.SectionIndex = Convert.ToInt32(section.Replace("V", string.Empty).Replace("T", string.Empty));
                                    int sortIndex = 0;
                                    switch (step.SectionType)
                                    {
                                        case 0:
                                            foreach (var sectionSort in this._voiceSectionSorts)
                                            {
                                                if (sectionSort.Item1 == step.SectionIndex)
                                                {
                                                    step.SectionIndex = sortIndex;
                                                    break;
                                                }
                                                sortIndex++;
                                            }
                                            break;
                                        case 1:
                                            foreach (var sectionSort in this._midiSectionSorts)
                                            {
                                                if (sectionSort.Item1 == step.SectionIndex)
                                                {
                                                    step.SectionIndex = sortIndex;
                                                    break;
                                                }
                                                sortIndex++;
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Mute steps are searched from the last entry backwards, and the last
                        // matching entry in table order wins.
                        for (int j = (int)(sectionCount - 1); j >= 0; j--)
                        {
                            int sectionAddress = this.InformationBlockShift + 34 + 64 * j;
                            this.BinaryReader.BaseStream.Position = sectionAddress;
                            string section = Encoding.UTF8.GetString(this.BinaryReader.ReadBytes(4));
                            if (GetSectionType(section) == step.SectionType)
                            {
                                int muteEnd = ReadInt32(sectionAddress + 35, 4);
                                string sectionFileName = GetFileName(ReadInt32(sectionAddress + 4, 4));
                                // The entry's mute length at offset 35 is rounded down to a
                                // multiple of 32 and halved before comparing, for example 1130
                                // gives 1120 / 2 = 560 (0x230). Only entries with an empty file
                                // name qualify.
                                if ((muteEnd - muteEnd % 32) / 2 == muteEndAddress && !(sectionFileName != string.Empty))
                                {
                                    step.SectionIndex = Convert.ToInt32(section.Replace("V", string.Empty).Replace("T", string.Empty));
                                    int sortIndex = 0;
                                    switch (step.SectionType)
                                    {
                                        case 0:
                                            foreach (var sectionSort in this._voiceSectionSorts)
                                            {
                                                if (sectionSort.Item1 == step.SectionIndex)
                                                {
                                                    step.SectionIndex = sortIndex;
                                                    break;
                                                }
                                                sortIndex++;
                                            }
                                            break;
                                        case 1:
                                            foreach (var sectionSort in this._midiSectionSorts)
                                            {
                                                if (sectionSort.Item1 == step.SectionIndex)
                                                {
                                                    step.SectionIndex = sortIndex;
                                                    break;
                                                }
                                                sortIndex++;
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Older layout: same searches over the table at offset 22, with the file name
                    // read inline from the entry.
                    byte pastSctionBlocks = this.ReadByte(this.InformationBlockShift + 21, true);
                    if (!isMuteSection)
                    {
                        for (int i = 0; i < pastSctionBlocks; ++i)
                        {
                            int sectionAddress = this.InformationBlockShift + 22 + 64 * i;
                            this.BinaryReader.BaseStream.Position = sectionAddress;
                            var section = Encoding.UTF8.GetString(this.BinaryReader.ReadBytes(4));
                            if (GetSectionType(section) == step.SectionType)
                            {
                                int voiceStart = ReadInt32(sectionAddress + 43, 4);
                                this.BinaryReader.BaseStream.Position = sectionAddress + 4;
                                if (voiceStart == voiceStartAddress)
                                {
                                    step.SectionIndex = Convert.ToInt32(section.Replace("V", string.Empty).Replace("T", string.Empty));
                                    ChangeSectionIndex(step);
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        for (int i = (int)(pastSctionBlocks - 1); i >= 0; --i)
                        {
                            int sectionAddress = this.InformationBlockShift + 22 + 64 * i;
                            this.BinaryReader.BaseStream.Position = sectionAddress;
                            var section = Encoding.UTF8.GetString(this.BinaryReader.ReadBytes(4));
                            if (GetSectionType(section) == step.SectionType)
                            {
                                int muteEnd = ReadInt32(sectionAddress + 35, 4);
                                this.BinaryReader.BaseStream.Position = sectionAddress + 4;
                                string fileName = Encoding.UTF8.GetString(this.BinaryReader.ReadBytes(15)).Replace("\0", string.Empty);
                                if ((muteEnd - muteEnd % 32) / 2 == muteEndAddress && !(fileName != string.Empty))
                                {
                                    step.SectionIndex = Convert.ToInt32(section.Replace("V", string.Empty).Replace("T", string.Empty));
                                    ChangeSectionIndex(step);
                                    break;
                                }
                            }
                        }
                    }
                }
                // Copies the SectionId given in ReadInformationBlock from the section at the
                // resolved sorted index. Types other than 0 to 2 get none.
                switch (step.SectionType)
                {
                    case 0:
                        step.SectionId = this.VoiceSections[step.SectionIndex].SectionId;
                        break;
                    case 1:
                        step.SectionId = this.MidiSections[step.SectionIndex].SectionId;
                        break;
                    case 2:
                        step.SectionId = this.MuteSections[step.SectionIndex].SectionId;
                        break;
                    default:
                        break;
                }
                sentences.Add(step);
                // The record index advances one record at a time, and the loop ends only on a
                // record whose end bit is set.
                currentStepIndex += 1;
                isEnd = step.IsEnd;
            }
        }

        /// <summary>
        /// Turns a tag number into its position in the tag-sorted list, for example with voice keys
        /// 2, 5 and 9 a step with tag 5 becomes index 1. An unknown number, or a type other than 0
        /// or 1, leaves SectionIndex unchanged.
        /// </summary>
        private void ChangeSectionIndex(NY2BaseStep step)
        {
            int sortIndex = 0;
            byte sectionType = step.SectionType;
            switch (sectionType)
            {
                case 0:
                    foreach (var sectionSort in this._voiceSectionSorts)
                    {
                        if (sectionSort.Item1 == step.SectionIndex)
                        {
                            step.SectionIndex = sortIndex;
                            break;
                        }
                        sortIndex++;
                    }
                    break;
                case 1:
                    foreach (var sectionSort in this._midiSectionSorts)
                    {
                        if (sectionSort.Item1 == step.SectionIndex)
                        {
                            step.SectionIndex = sortIndex;
                            break;
                        }
                        sortIndex++;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Same walk as the byte overload but over 16-byte step records. The parameter type picks
        /// the record layout.
        /// </summary>
        protected void SetSentence(byte sentenceIndex, ushort stepIndex, List<IStep> sentences)
        {
            ushort step_Index = stepIndex;
            bool isEnd = false;
            while (!isEnd)
            {
                var step = GetStep;
                step.IsEnd = IsEndStep(step_Index);
                step.Sentence = sentenceIndex + 1;
                step.SectionType = GetSectionType(step_Index);
                foreach (PinType pinType in step.PinTypes)
                {
                    step.OutputSignal[pinType] = GetOutputSignal(GetOutputSignalValue(step_Index, pinType), step.SectionType, this.BaseViewBinFile.Pins[pinType].GetOption<PinOutputType>(OptionItem.PinOutputType).Value, this.BaseViewBinFile.Pins[pinType].GetOption<PinOutputType>(OptionItem.OutputInitial).Value);
                }
                int voiceStartAddress = GetVoiceStartAddress(step_Index);
                int muteEndAddress = GetMuteEndAddress(step_Index);
                var isMuteSection = IsMuteSection(step_Index);
                if (step.SectionType == 0)
                {
                    step.PlaySpeed = GetPlaySpeed(step_Index);
                }
                else
                {
                    step.EnvelopeLength = GetEnvelopeLength(step_Index);
                    step.Tempo = GetTempo(step_Index);
                }
                if (this.FormatVar >= 3)
                {
                    byte sectionCount = ReadByte(this.InformationBlockShift + 33, true);
                    // A single forward loop serves both cases, so for mute steps the first
                    // matching entry in table order wins, unlike the backward search of the 8-byte
                    // overload.
                    for (int i = 0; i < (int)sectionCount; i++)
                    {
                        int sectionAddress = this.InformationBlockShift + 34 + 64 * i;
                        this.BinaryReader.BaseStream.Position = sectionAddress;
                        string section = Encoding.UTF8.GetString(this.BinaryReader.ReadBytes(4));
                        if (GetSectionType(section) == step.SectionType)
                        {
                            int voiceStart = ReadInt32(sectionAddress + 43, 4);
                            int muteEnd = ReadInt32(sectionAddress + 35, 4);
                            string fileName = GetFileName(ReadInt32(sectionAddress + 4, 4));
                            // Rounds down to a multiple of 32 and halves, as in the 8-byte
                            // overload: 1130 becomes 560.
                            muteEnd = (muteEnd - muteEnd % 32) / 2;
                            if (!isMuteSection)
                            {
                                if (voiceStart != voiceStartAddress)
                                {
                                    continue;
                                }
                                step.SectionIndex = Convert.ToInt32(section.Replace("V", string.Empty).Replace("T", string.Empty));
                                ChangeSectionIndex(step);
                                break;
                            }
                            else
                            {
                                if (muteEnd == muteEndAddress && fileName == string.Empty)
                                {
                                    step.SectionIndex = Convert.ToInt32(section.Replace("V", string.Empty).Replace("T", string.Empty));
                                    ChangeSectionIndex(step);
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    byte pastSectionCount = ReadByte(this.InformationBlockShift + 21, true);
                    for (int j = 0; j < (int)pastSectionCount; j++)
                    {
                        int sectionAddress = this.InformationBlockShift + 22 + 64 * j;
                        this.BinaryReader.BaseStream.Position = sectionAddress;
                        string section3 = Encoding.UTF8.GetString(this.BinaryReader.ReadBytes(4));
                        if (GetSectionType(section3) == step.SectionType)
                        {
                            int voiceStart = ReadInt32(sectionAddress + 43, 4);
                            int muteEnd = ReadInt32(sectionAddress + 35, 4);
                            this.BinaryReader.BaseStream.Position = sectionAddress + 4;
                            string fileName = Encoding.UTF8.GetString(this.BinaryReader.ReadBytes(15)).Replace("\0", string.Empty);
                            muteEnd = (muteEnd - muteEnd % 32) / 2;
                            if (!isMuteSection)
                            {
                                if (voiceStart != voiceStartAddress)
                                {
                                    continue;
                                }
                                step.SectionIndex = Convert.ToInt32(section3.Replace("V", string.Empty).Replace("T", string.Empty));
                                ChangeSectionIndex(step);
                                break;
                            }
                            else
                            {
                                if (muteEnd == muteEndAddress && fileName == string.Empty)
                                {
                                    step.SectionIndex = Convert.ToInt32(section3.Replace("V", string.Empty).Replace("T", string.Empty));
                                    ChangeSectionIndex(step);
                                    break;
                                }
                            }
                        }
                    }
                }
                switch (step.SectionType)
                {
                    case 0:
                        step.SectionId = this.VoiceSections[step.SectionIndex].SectionId;
                        break;
                    case 1:
                        step.SectionId = this.MidiSections[step.SectionIndex].SectionId;
                        break;
                    case 2:
                        step.SectionId = this.MuteSections[step.SectionIndex].SectionId;
                        break;
                    default:
                        break;
                }
                sentences.Add(step);
                step_Index += 1;
                isEnd = step.IsEnd;
            }
        }

        /// <summary>
        /// Bit 3 of byte 6 in a 16-byte record at absolute offset stepIndex × 16 marks the last
        /// step of a sentence.
        /// </summary>
        private bool IsEndStep(ushort stepIndex)
        {
            long position = this.BinaryReader.BaseStream.Position;
            this.BinaryReader.BaseStream.Position = stepIndex * 16 + 6;
            bool result = (this.BinaryReader.ReadByte() >> 3 & 0x01) == 1;
            this.BinaryReader.BaseStream.Position = position;
            return result;
        }

        /// <summary>
        /// Bit 3 of byte 3 in an 8-byte record at absolute offset stepIndex × 8.
        /// </summary>
        private bool IsEndStep(byte stepIndex)
        {
            long position = this.BinaryReader.BaseStream.Position;
            this.BinaryReader.BaseStream.Position = stepIndex * 8 + 3;
            bool result = (this.BinaryReader.ReadByte() >> 3 & 0x01) == 1;
            this.BinaryReader.BaseStream.Position = position;
            return result;
        }

        /// <summary>
        /// Bit 2 of record byte 6 is inverted: set gives 0, clear gives 1.
        /// </summary>
        private byte GetSectionType(ushort stepIndex)
        {
            long position = this.BinaryReader.BaseStream.Position;
            this.BinaryReader.BaseStream.Position = stepIndex * 16 + 6;
            var invertedType = (this.BinaryReader.ReadByte() >> 2) & 0x01;
            this.BinaryReader.BaseStream.Position = position;
            return (byte)(invertedType ^ 0x01);
        }

        /// <summary>
        /// Same inverted bit, in byte 3 of an 8-byte record.
        /// </summary>
        private byte GetSectionType(byte stepIndex)
        {
            long position = this.BinaryReader.BaseStream.Position;
            this.BinaryReader.BaseStream.Position = stepIndex * 8 + 3;
            var invertedType = (this.BinaryReader.ReadByte() >> 2) & 0x01;
            this.BinaryReader.BaseStream.Position = position;

            return (byte)(invertedType ^ 0x01);
        }

        /// <summary>
        /// IO1 uses bits 4 and 5 and IO2 bits 6 and 7 of record byte 3. Any other pin gives 0.
        /// </summary>
        private byte GetOutputSignalValue(byte stepIndex, PinType pinType)
        {
            long position = this.BinaryReader.BaseStream.Position;
            byte result = 0;
            switch (pinType)
            {
                case PinType.IO1:
                    this.BinaryReader.BaseStream.Position = stepIndex * 8 + 3;
                    result = (byte)((this.BinaryReader.ReadByte() >> 4) & 0x03);
                    break;
                case PinType.IO2:
                    this.BinaryReader.BaseStream.Position = stepIndex * 8 + 3;
                    result = (byte)((this.BinaryReader.ReadByte() >> 6) & 0x03);
                    break;
                default:
                    break;
            }
            this.BinaryReader.BaseStream.Position = position;
            return result;
        }

        /// <summary>
        /// IO1 is the top two bits of byte 8. IO2, IO3, IO4 and OKY2 take bit pairs 0–1, 2–3, 4–5
        /// and 6–7 of byte 9. Other pins give 0.
        /// </summary>
        private byte GetOutputSignalValue(ushort stepIndex, PinType pinType)
        {
            long position = this.BinaryReader.BaseStream.Position;
            byte result = 0;
            switch (pinType)
            {
                case PinType.IO1:
                    this.BinaryReader.BaseStream.Position = stepIndex * 16 + 8;
                    result = (byte)((this.BinaryReader.ReadByte() >> 6) & 0x03);
                    break;
                case PinType.IO2:
                    this.BinaryReader.BaseStream.Position = stepIndex * 16 + 9;
                    result = (byte)((this.BinaryReader.ReadByte() >> 0) & 0x03);
                    break;
                case PinType.IO3:
                    this.BinaryReader.BaseStream.Position = stepIndex * 16 + 9;
                    result = (byte)((this.BinaryReader.ReadByte() >> 2) & 0x03);
                    break;
                case PinType.IO4:
                    this.BinaryReader.BaseStream.Position = stepIndex * 16 + 9;
                    result = (byte)((this.BinaryReader.ReadByte() >> 4) & 0x03);
                    break;
                case PinType.OKY2:
                    this.BinaryReader.BaseStream.Position = stepIndex * 16 + 9;
                    result = (byte)((this.BinaryReader.ReadByte() >> 6) & 0x03);
                    break;
                default:
                    break;
            }
            this.BinaryReader.BaseStream.Position = position;
            return result;
        }

        /// <summary>
        /// Codes 0 and 1 give the section-driven label, 3 gives "-", and 2 gives a label chosen by
        /// the pin's output type.
        /// </summary>
        private string GetOutputSignal(byte value, byte sectionType, PinOutputType outputType, PinOutputType outputInitial)
        {
            switch (value)
            {
                case 0:
                case 1:
                    break;
                case 2:
                    switch (outputType)
                    {
                        case PinOutputType.Busy_HighActive:
                            // Any non-zero initial value gives the low form.
                            return outputInitial != 0 ? "busylo" : "busyhi";
                        case PinOutputType.Stop_HighPulse:
                            // Only an initial equal to Stop_HighPulse gives the high form.
                            return outputInitial != PinOutputType.Stop_HighPulse ? "stoplo" : "stophi";
                        case PinOutputType.LED_Dynamic_12:
                        default:
                            return "1/2 dyn";
                        case PinOutputType.LED_Dynamic_34:
                            return "3/4 dyn";
                        case PinOutputType.LED_Flash_20:
                            return "2 Hz";
                        case PinOutputType.LED_Flash_40:
                            return "4 Hz";
                        case PinOutputType.LED_Flash_80:
                            return "8 Hz";
                        case PinOutputType.LED_Flash_160:
                            return "16 Hz";
                    }
                // Code 2 always returns from the inner switch, so only code 3 reaches this case.
                case 3:
                    return "-";
            }
            // Voice sections (type 0) give "QIO" and all others give "QLED".
            return sectionType == 0 ? "QIO" : "QLED";
        }

        /// <summary>
        /// Low nibble of 8-byte record byte 4, mapped through the speed table.
        /// </summary>
        private int GetPlaySpeed(byte stepIndex)
        {
            long position = this.BinaryReader.BaseStream.Position;
            this.BinaryReader.BaseStream.Position = stepIndex * 8 + 4;
            int result = PlaySpeedIndexToPlaySpeed((int)(this.BinaryReader.ReadByte() & 0xF));
            this.BinaryReader.BaseStream.Position = position;
            return result;
        }

        /// <summary>
        /// High nibble of 16-byte record byte 6.
        /// </summary>
        private int GetPlaySpeed(ushort stepIndex)
        {
            long position = this.BinaryReader.BaseStream.Position;
            this.BinaryReader.BaseStream.Position = stepIndex * 16 + 6;
            int result = PlaySpeedIndexToPlaySpeed((int)((this.BinaryReader.ReadByte() >> 4) & 0x0F));
            this.BinaryReader.BaseStream.Position = position;
            return result;
        }

        /// <summary>
        /// The callers' 4-bit masks give indexes 0 to 15, and higher indexes map to smaller values,
        /// for example 0 gives 12010 and 15 gives 4270.
        /// </summary>
        private int PlaySpeedIndexToPlaySpeed(int index)
        {
            switch (index)
            {
                case 15:
                    return 4270;
                case 14:
                    return 4450;
                case 13:
                    return 4650;
                case 12:
                    return 4860;
                case 11:
                    return 5180;
                case 10:
                    return 5440;
                case 9:
                    return 5750;
                case 8:
                    return 6080;
                case 7:
                    return 6520;
                case 6:
                    return 6950;
                case 5:
                    return 7460;
                case 4:
                    return 8030;
                case 3:
                    return 8900;
                case 2:
                    return 9730;
                case 1:
                    return 10760;
                case 0:
                    return 12010;
                default:
                    return 8030;
            }
        }

        /// <summary>
        /// Low two bits of 8-byte record byte 4, the same byte that holds the voice play speed.
        /// </summary>
        private byte GetEnvelopeLength(byte stepIndex)
        {
            long position = this.BinaryReader.BaseStream.Position;
            this.BinaryReader.BaseStream.Position = stepIndex * 8 + 4;
            byte result = EnvelopeIndexToEnvelope((int)(this.BinaryReader.ReadByte() & 0x3));
            this.BinaryReader.BaseStream.Position = position;
            return result;
        }

        /// <summary>
        /// Bits 4 and 5 of 16-byte record byte 6.
        /// </summary>
        private byte GetEnvelopeLength(ushort stepIndex)
        {
            long position = this.BinaryReader.BaseStream.Position;
            this.BinaryReader.BaseStream.Position = stepIndex * 16 + 6;
            byte result = EnvelopeIndexToEnvelope((int)((this.BinaryReader.ReadByte() >> 4) & 0x03));
            this.BinaryReader.BaseStream.Position = position;
            return result;
        }

        /// <summary>
        /// The 2-bit codes 1, 0, 3 and 2 map to 1, 2, 4 and 8.
        /// </summary>
        private byte EnvelopeIndexToEnvelope(int index)
        {
            switch (index)
            {
                case 1:
                    return 1;
                case 0:
                    return 2;
                case 3:
                    return 4;
                case 2:
                    return 8;
                default:
                    return 2;
            }
        }

        /// <summary>
        /// Bits 2 to 6 of 8-byte record byte 6, giving an index from 0 to 31.
        /// </summary>
        private int GetTempo(byte stepIndex)
        {
            long position = this.BinaryReader.BaseStream.Position;
            this.BinaryReader.BaseStream.Position = (long)(stepIndex * 8 + 6);
            int result = TempoIndexToTempo((int)((this.BinaryReader.ReadByte() >> 2) & 0x1F));
            this.BinaryReader.BaseStream.Position = position;
            return result;
        }

        /// <summary>
        /// Low five bits of 16-byte record byte 8.
        /// </summary>
        private int GetTempo(ushort stepIndex)
        {
            long position = this.BinaryReader.BaseStream.Position;
            this.BinaryReader.BaseStream.Position = stepIndex * 16 + 8;
            int result = TempoIndexToTempo((int)(this.BinaryReader.ReadByte() & 0x1F));
            this.BinaryReader.BaseStream.Position = position;
            return result;
        }

        /// <summary>
        /// Indexes 0 to 24 map to rising values from 59 to 234.
        /// </summary>
        private int TempoIndexToTempo(int index)
        {
            switch (index)
            {
                case 0:
                    return 59;
                case 1:
                    return 60;
                case 2:
                    return 63;
                case 3:
                    return 65;
                case 4:
                    return 67;
                case 5:
                    return 69;
                case 6:
                    return 72;
                case 7:
                    return 75;
                case 8:
                    return 78;
                case 9:
                    return 82;
                case 10:
                    return 85;
                case 11:
                    return 89;
                case 12:
                    return 94;
                case 13:
                    return 99;
                case 14:
                    return 104;
                case 15:
                    return 110;
                case 16:
                    return 117;
                case 17:
                    return 125;
                case 18:
                    return 134;
                case 19:
                    return 144;
                case 20:
                    return 156;
                case 21:
                    return 170;
                case 22:
                    return 188;
                case 23:
                    return 208;
                case 24:
                    return 234;
                // Indexes 25 to 31 can occur from the 5-bit field and map to 117, the same as 16.
                default:
                    return 117;
            }
        }

        /// <summary>
        /// Reads bytes 1 and 2 as a little-endian value, clears the low nibble and doubles it. For
        /// example 0x1234 gives 0x1230 and then 0x2460; a bit shifted past 16 bits is lost in the
        /// ushort cast.
        /// </summary>
        private int GetVoiceStartAddress(byte stepIndex)
        {
            long position = this.BinaryReader.BaseStream.Position;
            this.BinaryReader.BaseStream.Position = stepIndex * 8 + 1;
            var result = (ushort)((this.BinaryReader.ReadUInt16() & 0xFFF0) << 1);
            this.BinaryReader.BaseStream.Position = position;
            return result;
        }

        /// <summary>
        /// Keeps the low 12 bits of bytes 2 and 3 and multiplies by 32, for example 0x0123 gives
        /// 0x2460.
        /// </summary>
        private int GetVoiceStartAddress(ushort stepIndex)
        {
            long position = this.BinaryReader.BaseStream.Position;
            this.BinaryReader.BaseStream.Position = stepIndex * 16 + 2;
            var result = (ushort)((this.BinaryReader.ReadUInt16() & 0xFFF) << 5);
            this.BinaryReader.BaseStream.Position = position;
            return result;
        }

        /// <summary>
        /// Bytes 4 and 5 with the low nibble cleared, for example 0x0237 gives 0x230, which matches
        /// a section mute length of 1130.
        /// </summary>
        private int GetMuteEndAddress(byte stepIndex)
        {
            long position = this.BinaryReader.BaseStream.Position;
            this.BinaryReader.BaseStream.Position = stepIndex * 8 + 4;
            var result = (ushort)(this.BinaryReader.ReadUInt16() & 0xFFF0);
            this.BinaryReader.BaseStream.Position = position;
            return result;
        }

        /// <summary>
        /// Keeps the low 13 bits and shifts left by 4. The ushort cast drops the top bit, so 0x1FFF
        /// gives 0xFFF0.
        /// </summary>
        private int GetMuteEndAddress(ushort stepIndex)
        {
            long position = this.BinaryReader.BaseStream.Position;
            this.BinaryReader.BaseStream.Position = stepIndex * 16 + 4;
            var result = (ushort)((this.BinaryReader.ReadUInt16() & 0x1FFF) << 4);
            this.BinaryReader.BaseStream.Position = position;
            return result;
        }

        /// <summary>
        /// Bit 1 of 8-byte record byte 3. When set, the section is found by mute end and empty file
        /// name instead of by start address.
        /// </summary>
        private bool IsMuteSection(byte stepIndex)
        {
            long position = this.BinaryReader.BaseStream.Position;
            this.BinaryReader.BaseStream.Position = stepIndex * 8 + 3;
            bool result = (this.BinaryReader.ReadByte() >> 1 & 0x01) == 1;
            this.BinaryReader.BaseStream.Position = position;
            return result;
        }

        /// <summary>
        /// Bit 1 of 16-byte record byte 6.
        /// </summary>
        private bool IsMuteSection(ushort stepIndex)
        {
            long position = this.BinaryReader.BaseStream.Position;
            this.BinaryReader.BaseStream.Position = stepIndex * 16 + 6;
            bool result = (this.BinaryReader.ReadByte() >> 1 & 0x01) == 1;
            this.BinaryReader.BaseStream.Position = position;
            return result;
        }

        /// <summary>
        /// Called once in the constructor after the EV and pin options are parsed and before
        /// frequency and voltage are added.
        /// </summary>
        protected abstract void SpecialOptionSetting();

        protected abstract void AnalysisStep();

        /// <summary>
        /// Must return a fresh step object on each access, because SetSentence stores every result
        /// it gets.
        /// </summary>
        protected abstract NY2BaseStep GetStep { get; }

        protected abstract int MaxSentenceCount { get; }

        /// <summary>
        /// Read during base construction to key Matrix_Sentence, so it must not rely on fields set
        /// in the derived constructor.
        /// </summary>
        protected abstract MatrixSentenceType[] MatrixSentenceTypes { get; }
    }
}
