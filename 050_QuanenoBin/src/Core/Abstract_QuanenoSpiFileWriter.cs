/*
 * Writes a complete SPI bin file to a stream while the object is being constructed.
 * CalculateAddress lays out the regions: a 16-byte header at BinFileStartAddress, a sentence
 * table, a step table, then voice and MIDI data. WriterBinFile then fills them in a fixed order
 * and appends a trailer that holds a 24-bit byte-sum checksum. Subclasses supply the start
 * address, which section type codes count as voice or MIDI, a header for each voice section, and
 * the tone and option blocks. Section StartAddress values are assigned as data is written and read
 * back by both tables, so data must go out before either table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    abstract internal class Abstract_QuanenoSpiFileWriter : IDisposable
    {
        private BinaryWriter _bw;
        private Stream _outStream;
        private readonly SPIBaseBinFile _binFile;
        /// <summary>
        /// Byte offsets in the output where the step table and the voice data begin;
        /// CalculateAddress sets both before anything is written.
        /// </summary>
        private uint _stepStartAddress, _voiceStartAddress;
        /// <summary>
        /// Steps that need a step-table entry, in sentence order; WriterSentence finds a sentence's
        /// entry by its index in this list.
        /// </summary>
        private List<SpiStep> _steps;

        /// <summary>
        /// Header span from BinFileStartAddress to the sentence table. It holds three ushort
        /// fields, then zero padding, and offset 6 is where the NXP writer stores its tone offset.
        /// </summary>
        private const uint BaseInformationSize = 16;// 併入時除檔頭外之基本資訊長度

        #region --- Constructor ---
        internal Abstract_QuanenoSpiFileWriter(Stream outStream, SPIBaseBinFile binFile)
        {
            _binFile = binFile;
            _outStream = outStream;
            _bw = new BinaryWriter(outStream, Encoding.UTF8);
            CalculateAddress();
            WriterBinFile();
        }

        /// <summary>
        /// FileMode.Create truncates any existing file. ReadWrite access is needed because the
        /// trailer checksum reads the written bytes back.
        /// </summary>
        internal Abstract_QuanenoSpiFileWriter(string fileName, SPIBaseBinFile binFile)
            : this(new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite), binFile)
        {
            
        } 
        #endregion


        protected abstract uint BinFileStartAddress { get; }
        protected abstract byte[] SectionVoicreSectionType { get; }
        protected abstract byte[] SectionMidiSectionType { get; }

        /// <summary>
        /// The sentence table follows the header, e.g. 1024 + 16 = 1040 for the NXP writer, and 16
        /// for writers starting at 0.
        /// </summary>
        private uint _sentencesStartAddress { get { return BinFileStartAddress + BaseInformationSize; } }


        protected bool IsVoiceSectionSectionType(byte value)
        {
            return SectionVoicreSectionType.Any(sectionType => sectionType == value);
        }

        protected bool IsMidiSectionSectionType(byte value)
        {
            return SectionMidiSectionType.Any(sectionType => sectionType == value);
        }

        // 20160529
        // 位址計算
        private void CalculateAddress()
        {
            // 句子區
            _stepStartAddress = (uint)(_sentencesStartAddress + (ushort)((SpiStep)_binFile.Sentences[StepTableType.OKY1][_binFile.Sentences[StepTableType.OKY1].Count - 1]).Sentence * 4);

            // 分割句子散步
            var splitSentences = new List<List<SpiStep>>();
            // Steps are grouped into runs of equal Sentence values, starting from 0, so a new
            // group opens each time Sentence changes; steps are expected in ascending sentence
            // order. The sentence table reserved above is the last step's Sentence × 4, e.g. 3
            // sentences give 12 bytes. This matches the entries WriterSentence writes when
            // sentence numbers run 1..N without gaps.
            var count = 0;
            foreach (SpiStep step in _binFile.Sentences[StepTableType.OKY1].Cast<SpiStep>())
            {
                if (count != step.Sentence)
                    splitSentences.Add(new List<SpiStep>());
                count = step.Sentence;
                splitSentences[splitSentences.Count - 1].Add(step);
            }

            // 合併句子及散步
            _steps = new List<SpiStep>();
            foreach (var splitSentence in splitSentences)
            {
                // A sentence with several steps goes into the step table. A lone voice or MIDI
                // step is left out because its sentence entry points straight at the section,
                // while any other lone step, such as a mute (type 0), still needs an entry.
                // Example: groups [A,B], [C voice], [D mute] give A,B,D, and data starts 3 × 4 =
                // 12 bytes after the step table.
                if (splitSentence.Count > 1)
                    _steps.AddRange(splitSentence);
                else if (!IsVoiceSectionSectionType(splitSentence[0].SectionType) && !IsMidiSectionSectionType(splitSentence[0].SectionType))
                    _steps.Add(splitSentence[0]);
            }

            // 資料區
            _voiceStartAddress = (uint)(_stepStartAddress + _steps.Count * 4);
        }

        private void WriterBinFile()
        {
            // The trailer is written last so its checksum covers every earlier byte, including the
            // option block that the NXP writer places at offset 0. On any failure the writer and
            // stream are closed, even a stream the caller passed in, and the exception is
            // rethrown, so the constructor never returns a half-written object.
            try
            {
                WriterBaseInformation();
                WriterData();
                WriterStep();
                WriterSentence();
                // Tone data is optional; when ToneData is null, the subclass hook is not called.
                if (_binFile.ToneData != null)
                    WriterTone(_bw, _binFile.ToneData.ToArray());
                WriterOptionSetting(_bw, _binFile);
                WriterBinFileEndInformation();
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        protected abstract void WriterOptionSetting(BinaryWriter binaryWriter, SPIBaseBinFile binFile);
        protected abstract void WriterTone(BinaryWriter binaryWriter, byte[] data);

        // 20160707
        // 寫入BIN File結束時需要儲存的資訊
        private void WriterBinFileEndInformation()
        {
            // Appended at the current end of the file: a 4-byte zero placeholder for the checksum,
            // the tool version, the ASCII chip family name and the bin id. The name's length
            // varies, e.g. 9 bytes for VALRATRA and 4 for the others.
            var oriPosition = Length;
            Position = Length;
            _bw.Write(0);
            _bw.Write(GetToolVersion);
            _bw.Write(Encoding.ASCII.GetBytes(GetChipFamilyString));
            _bw.Write(BinIdFactory.GetBinIdArray(BinId.SPI));
            // Sums every byte of the file as unsigned, including the placeholder, which is still
            // zero, and keeps the low 24 bits. For example, a sum of 0x1234567 is stored as
            // 0x234567 over the placeholder at oriPosition.
            Position = 0;
            var data = new byte[Length];
            _bw.BaseStream.Read(data, 0, data.Length);
            var sum = data.Aggregate<byte, uint>(0, (current, d) => current + d);
            sum &= 0xFFFFFF;
            Position = oriPosition;
            _bw.Write(sum);
        }

        // 20160529
        // 寫入散步定義區
        private void WriterSentence()
        {
            // Pads with zeros only if the file has not yet reached the table start; after
            // WriterData it normally has, since the data lies beyond the tables.
            if (Length < _sentencesStartAddress)
                _bw.Write(new byte[_sentencesStartAddress - Length]);
            Position = _sentencesStartAddress;
            var count = 0;
            // ReSharper disable once SuspiciousTypeConversion.Global
            foreach (SpiStep step in _binFile.Sentences[StepTableType.OKY1].Cast<SpiStep>())
            {
                // One 4-byte entry is written per sentence, taken from its first step. If that
                // step has a step-table entry, the value is that entry's address with the top 4
                // bits zero, e.g. stepStart 1052 and index 2 give 1060. Otherwise the top 4 bits
                // hold the section type and the low 28 bits the voice or MIDI section's
                // StartAddress.
                if (count != step.Sentence)
                {
                    // IndexOf returns the sentence's first step, because CalculateAddress appends
                    // each group's steps contiguously.
                    var index = _steps.IndexOf(step);
                    if (index != -1)
                    {
                        uint spiSentence = 0;
                        spiSentence |= (uint)((_stepStartAddress + 0x04 * index) & 0xFFFFFFF);
                        _bw.Write(spiSentence);
                    }
                    else
                    {
                        var spiSentence = (uint)((uint)step.SectionType << 28);
                        if (IsMidiSectionSectionType(step.SectionType))
                            spiSentence |= (uint)(_binFile.MidiSections[step.SectionIndex].StartAddress & 0xFFFFFFFL);
                        else
                            spiSentence |= (uint)(_binFile.VoiceSections[step.SectionIndex].StartAddress & 0xFFFFFFFL);
                        _bw.Write(spiSentence);
                    }
                    count = step.Sentence;
                }
            }
        }

        // 20160602
        // 存入散步區
        private void WriterStep()
        {
            // Each step is 32 bits: bits 31–28 the section type, bit 27 from IsEnd, bits 26–0 the
            // voice or MIDI StartAddress or, for type 0, the mute length. Example: type 1 with
            // IsEnd and address 0x400 gives 0x18000400. Any other type carries only the type and
            // end bit.
            if (Length < _stepStartAddress)
                _bw.Write(new byte[_stepStartAddress - Length]);
            Position = _stepStartAddress;
            foreach (var step in _steps)
            {
                var spiStep = (uint)(step.SectionType << 28);
                spiStep |= (uint)((step.IsEnd ? 1 : 0) << 27);
                if (IsVoiceSectionSectionType(step.SectionType))
                    spiStep |= (uint)(_binFile.VoiceSections[step.SectionIndex].StartAddress & 0x7FFFFFFL);
                else if (IsMidiSectionSectionType(step.SectionType))
                    spiStep |= (uint)(_binFile.MidiSections[step.SectionIndex].StartAddress & 0x7FFFFFFL);
                else if (step.SectionType == 0)
                    spiStep |= (uint)(_binFile.MuteSections[step.SectionIndex].MuteLength & 0x7FFFFFFL);
                _bw.Write(spiStep);
            }
        }

        // 20160602
        // 寫入Data區
        private void WriterData()
        {
            // All voice sections come first, then the MIDI ones. StartAddress records where each
            // section begins, before any subclass header, so the tables point at that header
            // rather than at the raw data.
            if (Length < _voiceStartAddress)
                _bw.Write(new byte[_voiceStartAddress - Length]);
            Position = _voiceStartAddress;
            foreach (var section in _binFile.VoiceSections)
            {
                section.StartAddress = Position;
                WriterSectionHeaderInformation(_bw, section);
                _bw.Write(section.Data.ToArray());
            }

            foreach (var section in _binFile.MidiSections)
            {
                section.StartAddress = Position;
                _bw.Write(section.Data.ToArray());
            }
        }

        protected abstract void WriterSectionHeaderInformation(BinaryWriter binaryWriter, SpiVoiceSection section);

        // 20160611
        // Write Bin File 的起始基本資訊
        private void WriterBaseInformation()
        {
            // Header fields at BinFileStartAddress: a ushort sentence count (the last step's
            // Sentence), a ushort chip family code and a ushort data format. Zero bytes then fill
            // up to the sentence table.
            Position = BinFileStartAddress;
            _bw.Write((ushort)((SpiStep)_binFile.Sentences[StepTableType.OKY1][_binFile.Sentences[StepTableType.OKY1].Count - 1]).Sentence);
            _bw.Write((ushort)(GetChipFamily | 0 | 0));
            _bw.Write(GetDataFormat);
            while (Length < _sentencesStartAddress)
                _bw.Write((byte)0);
        }

        // 20160707
        // 晶片族群
        private ushort GetChipFamily
        {
            get
            {
                // Numeric code stored in the header: VALRATRA 0, NY5 1, NY4 2, NY6 3, NXP 4, and
                // any other family also 0. The cast requires BinFileInfo to be a SpiBinFileInfo.
                switch (((SpiBinFileInfo)_binFile.BinFileInfo).ChipFamily)
                {
                    case ChipFamily.VALRATRA:
                        return 0;
                    case ChipFamily.NY5:
                        return 1;
                    case ChipFamily.NY4:
                        return 2;
                    case ChipFamily.NY6:
                        return 3;
                    case ChipFamily.NXP:
                        return 4;
                    default:
                        return 0;
                }
            }
        }

        // 20160707
        // 晶片族群轉換成為字串
        private string GetChipFamilyString
        {
            get
            {
                // Name text for the trailer, each with one trailing space; an unknown family gives
                // four spaces.
                switch (((SpiBinFileInfo)_binFile.BinFileInfo).ChipFamily)
                {
                    case ChipFamily.VALRATRA:
                        return "VALRATRA ";
                    case ChipFamily.NY5:
                        return "NY5 ";
                    case ChipFamily.NY4:
                        return "NY4 ";
                    case ChipFamily.NY6:
                        return "NY6 ";
                    case ChipFamily.NXP:
                        return "NXP ";
                    default:
                        return "    ";
                }
            }
        }

        // 20160707
        // 格式代碼
        private ushort GetDataFormat
        {
            get
            {
                // Major × 100 + Minor, e.g. version 2.5 gives 205; the ushort cast wraps any value
                // above 65535.
                return (ushort)(((SpiBinFileInfo)_binFile.BinFileInfo).Version.MajorNumber * 100 
                    + ((SpiBinFileInfo)_binFile.BinFileInfo).Version.MinorNumber);
            }
        }

        // 20160707
        // 製作工具版本
        private uint GetToolVersion
        {
            get
            {
                // When the bin file's version is not above 0.0, the version comes from the entry
                // assembly, or from the calling assembly if there is no entry assembly. Its
                // QuanenoProductVersionAttribute is preferred over its assembly version. Every
                // path encodes Major × 100 + Minor.
                if (((ProductVersion)_binFile.QuanenoInfo.Version).CompareTo(0, 0) <= 0)
                {
                    var assembly = System.Reflection.Assembly.GetEntryAssembly() ??
                                          System.Reflection.Assembly.GetCallingAssembly();
                    var productVersion = (QuanenoProductVersionAttribute)
                        Attribute.GetCustomAttribute(assembly, typeof(QuanenoProductVersionAttribute));
                    if (productVersion != null)
                        return (uint)(productVersion.Version.MajorNumber * 100 + productVersion.Version.MinorNumber);
                    var assemblyName = assembly.GetName();
                    return (uint)(assemblyName.Version.Major * 100 + assemblyName.Version.Minor);
                }
                return (uint)(((ProductVersion)_binFile.QuanenoInfo.Version).MajorNumber * 100 + ((ProductVersion)_binFile.QuanenoInfo.Version).MinorNumber);
            }
        }

        internal Stream BaseStream { get { return _bw.BaseStream; } }

        // 20160604
        // 輸出檔案Position
        internal long Position
        {
            get
            {
                return _bw.BaseStream.Position;
            }
            set
            {
                _bw.BaseStream.Position = value;
            }
        }

        // 20160604
        // Bin檔案的長度
        internal long Length
        {
            // Read from the stream passed in, which is also the writer's base stream, so Length
            // and Position refer to the same stream.
            get
            {
                return _outStream.Length;
            }
        }



        public virtual void Dispose()
        {
            System.GC.SuppressFinalize(this);
            //呼叫底下的虛擬Dispose方法。因為此處已經經由GC.SuppressFinalize呼叫，所以，傳入一個true。
            Dispose(true);
        }

        public virtual void Close()
        {
            Dispose();
        }

        //虛擬Dispose方法
        protected virtual void Dispose(bool disposing)
        {
            // Acts only on explicit disposal, and only once, because a null stream marks a writer
            // that is already closed. Flush runs first, and the close in finally happens even if
            // Flush throws.
            if (!disposing) return;
            if (_outStream == null) return;
            try
            {
                _outStream.Flush();
            }
            finally
            {
                _outStream.Close();
                _outStream = null;
                _bw.Close();
                _bw = null;
            }
        }
    }
}
