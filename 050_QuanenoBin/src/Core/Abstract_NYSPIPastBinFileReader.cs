/*
 * Parses a SPI-style binary image into sentences, voice sections, MIDI sections and mute sections,
 * leaving layout details to subclasses. Construction reads the whole stream into EvData, checks a
 * 24-bit checksum stored near the end, reads a version word, then walks a sentence table that
 * starts at the subclass's BinFileStartAddress. Each table entry points either straight at one
 * voice or MIDI section, or at a step list that is followed until a step flagged as the end.
 * Sections are kept once per start address while parsing, then sorted, and step indexes are
 * remapped to the new order before subclasses size and copy each section's data. Every reader
 * helper here saves and restores the stream position, so none of them moves the position its
 * caller sees.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Core;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal abstract class Abstract_NYSPIPastBinFileReader : PastBaseBinFileReader, ISpiBinFIle
    {
        #region field

        /// <summary>
        /// One exception instance per reader, thrown both by the checksum check and by an
        /// unrecognised sentence type.
        /// </summary>
        private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno spi bin file format.");
        #endregion

        #region const field
        /// <summary>
        /// Sentence entries begin this many bytes after BinFileStartAddress; the sentence count
        /// word sits inside this header.
        /// </summary>
        private const uint BaseInformationSize = 16;
        #endregion

        #region properity

        /// <summary>
        /// Offset of the header whose first UInt16 is the sentence count; the subclasses here
        /// return 0x400 or 0.
        /// </summary>
        protected abstract uint BinFileStartAddress { get; }

        /// <summary>
        /// Upper-nibble values of an entry's control byte that mark a voice section.
        /// </summary>
        protected abstract byte[] SectionVoiceSectionType { get; }

        protected abstract byte[] SectionMidiSectionType { get; }

        /// <summary>
        /// Address of the first 4-byte sentence entry; with a start address of 0x400 it is 0x410.
        /// </summary>
        private uint _sentencesStartAddress
        {
            get { return BinFileStartAddress + BaseInformationSize; }
        }

        internal string CheckSum { get; private set; }
        internal ProductVersion ApplicationVersion { get; private set; }

        /// <summary>
        /// Holds a single key, OKY1, whose list has the steps of every sentence in table order.
        /// </summary>
        public Dictionary<StepTableType, List<IStep>> Sentences { get; private set; }

        public List<SpiVoiceSection> VoiceSections { get; private set; }

        public List<SpiMidiSection> MidiSections { get; private set; }

        public List<MuteSection> MuteSections { get; private set; }

        #endregion

        #region method
        /// <summary>
        /// Called once per distinct start address; factorValue is the entry's type nibble.
        /// </summary>
        protected abstract SpiVoiceSection GenerateVoiceSection(uint startAddress, byte factorValue);
        protected abstract SpiMidiSection GenerateMidiSection(uint startAddress);

        protected bool IsVoiceSectionSectionType(byte value)
        {
            return SectionVoiceSectionType.Any(sectionType => sectionType == value);
        }

        protected bool IsMidiSectionSectionType(byte value)
        {
            return SectionMidiSectionType.Any(sectionType => sectionType == value);
        }

        /// <summary>
        /// Maps a type nibble to an encoding factor; the base class itself never calls it.
        /// </summary>
        protected abstract VoiceEncodingFactor GetFactorTpye(byte value);

        /// <summary>
        /// Runs after sorting, so subclasses fill RomSize, PlaySpeed and Data on sections that are
        /// already in their final order.
        /// </summary>
        protected abstract void AdjustmentRomSIze();

        #endregion

        #region ctor

        internal Abstract_NYSPIPastBinFileReader(string fileName)
            : this(File.OpenRead(fileName))
        {

        }

        internal Abstract_NYSPIPastBinFileReader(Stream inStream)
            : base(inStream)
        {
            Initialization();
        }

        #endregion

        #region Initialization

        /// <summary>
        /// The order matters. EvData must exist before options are analysed. The lists must exist
        /// before GetSentences appends to them. Sentences must be assigned before SortSection
        /// remaps its indexes. A checksum mismatch throws here, before any sentence is parsed.
        /// </summary>
        private void Initialization()
        {
            ReadData();
            VoiceSections = new List<SpiVoiceSection>();
            MidiSections = new List<SpiMidiSection>();
            MuteSections = new List<MuteSection>();
            var nowAddress = BinaryReader.BaseStream.Position;
            CheckSum = GetCheckSum;
            ApplicationVersion = GetApplicationVersion;
            Sentences = GetSentences;
            SortSection();
            AdjustmentRomSIze();
            BinaryReader.BaseStream.Position = nowAddress;
            // BinFile wraps this reader, so it is created only after every list is filled;
            // AnalysisOption then works from the raw EvData copy.
            BinFile = new SPIViewBinFile(this);
            AnalysisOption(EvData);
            SpecialOptionSetting();
            ReadFileChecksum();
        }

        private void SpecialOptionSetting()
        {
            // Records the full image length as the TotalRom option in hex; a 65,536-byte file
            // gives 0x10000.
            BaseViewBinFile.Option.Add(OptionItem.TotalRom, EvData.Length, EvData.Length, "0x{0:X}");
        }

        private void ReadData()
        {
            var nowAddress = BinaryReader.BaseStream.Position;
            // Copies the entire stream from offset 0, whatever the current position is.
            EvData = new byte[BinaryReader.BaseStream.Length];
            BinaryReader.BaseStream.Position = 0;
            BinaryReader.BaseStream.Read(EvData, 0, EvData.Length);
            BinaryReader.BaseStream.Position = nowAddress;
        }

        /// <summary>
        /// Sums every byte except the four at Length-16 through Length-13, which are read
        /// little-endian as the stored checksum; only the low 24 bits of each are compared. For
        /// stored bytes 34 12 00 00, ctrlData is 0x1234, so the byte sum must end in 0x001234 and
        /// the property returns "001234".
        /// </summary>
        private string GetCheckSum
        {
            get
            {
                var nowAddress = BinaryReader.BaseStream.Position;
                var binLength = BinaryReader.BaseStream.Length;
                BinaryReader.BaseStream.Position = 0;
                uint sumValue = 0U;

                var ctrlData = 0;
                int checkSumIndex = 0;
                var datas = new byte[binLength];
                BinaryReader.Read(datas, 0, datas.Length);
                for (var index = 0; index < datas.Length; index++)
                {
                    byte data = datas[index];
                    // The version word at Length-12 and the rest of the tail are still added to
                    // the sum.
                    if (index >= binLength - 16 && index < binLength - 12)
                    {
                        if (checkSumIndex < 4)
                        {
                            ctrlData |= data << (8 * checkSumIndex);
                            checkSumIndex++;
                        }
                    }
                    else
                    {
                        sumValue += data;
                    }
                }

                BinaryReader.BaseStream.Position = nowAddress;

                // Both sides are masked to 24 bits, so a sum that has grown past 0xFFFFFF can
                // still match.
                if (string.Format("{0:X6}", sumValue & 0x00FFFFFF) != string.Format("{0:X6}", ctrlData & 0x00FFFFFF))
                {
                    throw ErrorMessageException;
                }
                return string.Format("{0:X6}", sumValue & 0x00FFFFFF);
            }
        }

        /// <summary>
        /// Reads the UInt32 at Length-12 as a decimal number whose last two digits are the minor
        /// version: 123 gives major "1" and minor "23", while 105 gives "1" and "05".
        /// </summary>
        private ProductVersion GetApplicationVersion
        {
            get
            {
                var nowAddress = BinaryReader.BaseStream.Position;
                BinaryReader.BaseStream.Position = BinaryReader.BaseStream.Length - 12;
                var verInt = BinaryReader.ReadUInt32();

                var major = string.Format("{0}", Math.Floor(verInt / 100.0));
                var minor = string.Format("{0:00}", verInt - Math.Floor(verInt / 100.0) * 100);

                BinaryReader.BaseStream.Position = nowAddress;
                return new ProductVersion(major, minor, "0", "00");
            }
        }

        /// <summary>
        /// Reads the UInt16 count at BinFileStartAddress and parses that many entries; a count of
        /// zero yields an empty step list.
        /// </summary>
        private Dictionary<StepTableType, List<IStep>> GetSentences
        {
            get
            {
                var nowAddress = BinaryReader.BaseStream.Position;
                var steps = new List<IStep>();
                BinaryReader.BaseStream.Position = BinFileStartAddress;
                var sentenceCount = BinaryReader.ReadUInt16();
                for (int sentenceIndex = 0; sentenceIndex < sentenceCount; sentenceIndex++)
                {
                    steps.AddRange(AnalysisSentence(sentenceIndex));
                }
                BinaryReader.BaseStream.Position = nowAddress;
                return new Dictionary<StepTableType, List<IStep>> { { StepTableType.OKY1, steps } };
            }
        }
        #endregion
        #region translation Architecture setting
        #region UInt32 elementType

        /// <summary>
        /// Entry sentenceIndex sits at _sentencesStartAddress + 4*index. Byte 3 is the high byte of
        /// the little-endian UInt32: its top nibble selects the kind, and the low 28 bits are an
        /// address. A voice or MIDI nibble makes one step that is its own end, nibble 0 follows the
        /// address into a step list, and any other nibble throws.
        /// </summary>
        private IEnumerable<IStep> AnalysisSentence(int sentenceIndex)
        {
            var nowAddress = BinaryReader.BaseStream.Position;
            var steps = new List<IStep>();

            //解析段落
            BinaryReader.BaseStream.Position = _sentencesStartAddress + sentenceIndex*4 + 3;
            var ctrl = BinaryReader.ReadByte();
            if (IsVoiceSectionSectionType((byte) (ctrl >> 4)))
            {
                // Sentence numbers are 1-based.
                steps.Add(new SpiStep {IsEnd = true, SectionType = (byte) (ctrl >> 4), Sentence = sentenceIndex + 1});

                //計算指標
                var startAddress = (uint) (GetLength((uint) (_sentencesStartAddress + sentenceIndex*4))) & 0xFFFFFFF;
                // A section referenced by several entries is stored once; SectionIndex points at
                // the existing section, or at the slot about to be appended.
                var existVoiceSection = VoiceSections.FirstOrDefault(section => section.StartAddress == startAddress);
                if (existVoiceSection == null)
                {
                    ((SpiStep)steps[steps.Count - 1]).SectionIndex = VoiceSections.Count;
                    VoiceSections.Add(GenerateVoiceSection(startAddress, (byte)(ctrl >> 4)));
                }
                else
                {
                    ((SpiStep)steps[steps.Count - 1]).SectionIndex = VoiceSections.IndexOf(existVoiceSection);
                }
            }
            else if (IsMidiSectionSectionType((byte)(ctrl >> 4)))
            {
                steps.Add(new SpiStep { IsEnd = true, SectionType = (byte)(ctrl >> 4), Sentence = sentenceIndex + 1 });

                //計算指標
                var startAddress = (uint)(GetLength((uint)(_sentencesStartAddress + sentenceIndex * 4))) & 0xFFFFFFF;
                var existMidiSection = MidiSections.FirstOrDefault(section => section.StartAddress == startAddress);
                if (existMidiSection == null)
                {
                    ((SpiStep)steps[steps.Count - 1]).SectionIndex = MidiSections.Count;
                    MidiSections.Add(GenerateMidiSection(startAddress));
                }
                else
                {
                    ((SpiStep)steps[steps.Count - 1]).SectionIndex = MidiSections.IndexOf(existMidiSection);
                }
            }
            else
            {
                // For a type 0 entry, the address is the start of a step list rather than a
                // section.
                var type = ctrl >> 4;
                if (type == 0)//連續句
                {
                    steps.AddRange(AnalysisSentence(GetLength((uint)(_sentencesStartAddress + sentenceIndex * 4)) & 0xFFFFFFF,
                                                    sentenceIndex));
                }
                else
                {
                    throw ErrorMessageException;
                }
            }
            BinaryReader.BaseStream.Position = nowAddress;
            return steps;
        }

        /// <summary>
        /// Walks 4-byte steps from stepStartAddress until one has bit 3 of its control byte set,
        /// which is bit 27 of the word. Addresses and mute lengths use only the low 27 bits, so
        /// that end flag is excluded. For example, word 0x18000100 has nibble 1 and the end flag,
        /// and points at 0x100. Nibble 0 steps are mutes whose value is a length; unknown nibbles
        /// add a step with no section.
        /// </summary>
        private IEnumerable<IStep> AnalysisSentence(uint stepStartAddress, int sentenceIndex)
        {
            var nowAddress = BinaryReader.BaseStream.Position;
            var steps = new List<IStep>();
            int stepIndex = 0;
            do
            {
                BinaryReader.BaseStream.Position = stepStartAddress + stepIndex*4 + 3;
                var ctrl = BinaryReader.ReadByte();
                if (IsVoiceSectionSectionType((byte) (ctrl >> 4)))
                {
                    steps.Add(new SpiStep
                                  {
                                      IsEnd = (ctrl >> 3 & 1) == 1,
                                      SectionType = (byte) (ctrl >> 4),
                                      Sentence = sentenceIndex + 1
                                  });

                    //計算指標
                    var startAddress = (uint) (GetLength((uint) (stepStartAddress + stepIndex*4))) & 0x7FFFFFF;
                    var existVoiceSection = VoiceSections.FirstOrDefault(section => section.StartAddress == startAddress);
                    if (existVoiceSection == null)
                    {
                        ((SpiStep) steps[steps.Count - 1]).SectionIndex = VoiceSections.Count;
                        VoiceSections.Add(GenerateVoiceSection(startAddress, (byte) (ctrl >> 4)));
                    }
                    else
                    {
                        ((SpiStep) steps[steps.Count - 1]).SectionIndex = VoiceSections.IndexOf(existVoiceSection);
                    }
                }
                else if (IsMidiSectionSectionType((byte)(ctrl >> 4)))
                {
                    steps.Add(new SpiStep
                                  {
                                      IsEnd = (ctrl >> 3 & 1) == 1,
                                      SectionType = (byte)(ctrl >> 4),
                                      Sentence = sentenceIndex + 1
                                  });

                    //計算指標
                    var startAddress = (uint)(GetLength((uint)(stepStartAddress + stepIndex * 4))) & 0x7FFFFFF;
                    var existMidiSection = MidiSections.FirstOrDefault(section => section.StartAddress == startAddress);
                    if (existMidiSection == null)
                    {
                        ((SpiStep)steps[steps.Count - 1]).SectionIndex = MidiSections.Count;
                        MidiSections.Add(GenerateMidiSection(startAddress));
                    }
                    else
                    {
                        ((SpiStep)steps[steps.Count - 1]).SectionIndex = MidiSections.IndexOf(existMidiSection);
                    }
                }
                else
                {
                    var type = ctrl >> 4;
                    switch (type)
                    {
                        case 0://Mute
                            {
                                steps.Add(new SpiStep
                                              {
                                                  IsEnd = (ctrl >> 3 & 1) == 1,
                                                  SectionType = (byte) (ctrl >> 4),
                                                  Sentence = sentenceIndex + 1,
                                                  SectionIndex = MuteSections.Count
                                              });
                                // Each mute step gets its own MuteSection; mutes are neither
                                // deduplicated nor sorted.
                                MuteSections.Add(new MuteSection
                                                     {
                                                         MuteLength =
                                                             (GetLength((uint) (stepStartAddress + stepIndex*4)) &
                                                              0x7FFFFFF)
                                                     });
                            }
                            break;
                        default:// 1,2,3 ~ 且其他不認識的值
                            steps.Add(new SpiStep
                                          {
                                              IsEnd = (ctrl >> 3 & 1) == 1,
                                              SectionType = (byte) (ctrl >> 4),
                                              Sentence = sentenceIndex + 1
                                          });
                            break;
                    }
                }
                stepIndex++;
            } while (!((SpiStep) steps[steps.Count - 1]).IsEnd);

            BinaryReader.BaseStream.Position = nowAddress;
            return steps;
        }

        /// <summary>
        /// Returns the raw 32-bit word at address without moving the caller's position; callers
        /// mask it themselves.
        /// </summary>
        private uint GetLength(uint address)
        {
            var nowAddress = BinaryReader.BaseStream.Position;
            BinaryReader.BaseStream.Position = address;
            var length = BinaryReader.ReadUInt32();
            BinaryReader.BaseStream.Position = nowAddress;
            return length;
        }
        #endregion

        /// <summary>
        /// Sorts each list with its element type's ordering, then builds a table from each
        /// section's old index to its new one, matched by StartAddress, which is unique after
        /// deduplication. If sorting swaps two sections, the table is {0→1, 1→0}, and every
        /// matching step's SectionIndex is rewritten through it.
        /// </summary>
        private void SortSection()
        {
            var voiceSectionCopy = new SpiVoiceSection[VoiceSections.Count];
            VoiceSections.CopyTo(voiceSectionCopy, 0);
            VoiceSections.Sort();

            var instence = new Dictionary<int, int>();//sourceSectionIndex=>targetSectionIndex
            for (var i = 0; i < voiceSectionCopy.Length; i++)
            {
                foreach (var section in VoiceSections)
                {
                    if (section.StartAddress == voiceSectionCopy[i].StartAddress)
                    {
                        instence.Add(i, VoiceSections.IndexOf(section));
                        break;
                    }
                }
            }
            AdjustmentVoiceSection(instence);

            var midiSectionCopy = new SpiMidiSection[MidiSections.Count];
            MidiSections.CopyTo(midiSectionCopy, 0);
            MidiSections.Sort();

            instence = new Dictionary<int, int>();
            for (var i = 0; i < midiSectionCopy.Length; i++)
            {
                foreach (var section in MidiSections)
                {
                    if (section.StartAddress == midiSectionCopy[i].StartAddress)
                    {
                        instence.Add(i, MidiSections.IndexOf(section));
                        break;
                    }
                }
            }
            AdjustmentMidiSection(instence);
        }

        /// <summary>
        /// Only steps whose type nibble is a voice type are remapped, so mute and unknown steps
        /// keep their indexes; a voice step index missing from the table would throw
        /// KeyNotFoundException.
        /// </summary>
        private void AdjustmentVoiceSection(IDictionary<int, int> conformTable)
        {
            foreach (var step in Sentences.SelectMany(sentence => sentence.Value.Cast<SpiStep>()).Where(step => IsVoiceSectionSectionType(step.SectionType)))
            {
                step.SectionIndex = conformTable[step.SectionIndex];
            }
        }

        private void AdjustmentMidiSection(IDictionary<int, int> conformTable)
        {
            foreach (var step in Sentences.SelectMany(sentence => sentence.Value.Cast<SpiStep>()).Where(step => IsMidiSectionSectionType(step.SectionType)))
            {
                step.SectionIndex = conformTable[step.SectionIndex];
            }
        }
        #endregion
    }
}
