/*
 * Serializes an SpiEncoderProject into one binary image on a seekable stream. Build first works
 * out a layout from the project's sentences: header, sentence table, step table, tone and
 * user-defined table, then section data. The regions are not written in file order. Section data
 * is appended first, so each section's Address is known. The writer then seeks back to fill the
 * step and sentence tables and the user-defined table, and finally appends a trailer. Derived
 * classes supply type codes, voice headers, tone and option output, and may shift every region
 * with OffsetAddress or transform payloads through the virtual hooks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

using Quaneno.Action;
using Quaneno.QFile;
using Quaneno.Core;

namespace Quaneno.SpiEncoder.Core
{
    /// <summary>
    /// Per-build state (Project, Steps, the writer) lives in members that Build overwrites, so one
    /// instance writes one image at a time.
    /// </summary>
    internal abstract class AbstractEvGenerater : IEVBuilder
    {
        #region Fields

        /// <summary>
        /// _bw and _outStream wrap the same stream: Position goes through _bw and Length through
        /// _outStream, so the stream must support seeking and Length.
        /// </summary>
        private BinaryWriter _bw;
        /// <summary>
        /// Bytes reserved for the header. WriterBaseInformation fills the first 10 and zero-pads
        /// the rest, and WriterUserDefinedSections later stores the user-defined table address at
        /// offset 10.
        /// </summary>
        private const uint BaseInformationSize = 16;
        private Stream _outStream;

        #endregion Fields

        #region Methods

        /// <summary>
        /// Project and the writer must be set before CalculateAddress, which reads Project through
        /// SentenceCount and fills Steps for the later writers.
        /// </summary>
        public void Build(Stream outStream, SpiEncoderProject project)
        {
            Project = project;
            _outStream = outStream;
            _bw = new BinaryWriter(outStream, Encoding.UTF8);
            WriterBinFile(CalculateAddress());
        }

        protected uint BinFileStartAddress { get; }

        /// <summary>
        /// The sentence table follows the 16-byte header, e.g. a start address of 0 puts the table
        /// at 16.
        /// </summary>
        protected virtual uint SentencesStartAddress { get { return BinFileStartAddress + BaseInformationSize; } }

        /// <summary>
        /// Added to every seek and subtracted from every stored Address, so values inside the
        /// tables are relative to this offset while the bytes sit after it in the file.
        /// </summary>
        protected virtual uint OffsetAddress { get { return 0; } }

        protected SpiEncoderProject Project { get; private set; }

        protected List<Step> Steps { get; private set; }

        /// <summary>
        /// Number of sentence-table entries. A trailing step with a null Section that is alone in
        /// the last sentence marks a placeholder sentence, which is dropped: four sentences whose
        /// last holds only such a step count as 3.
        /// </summary>
        protected int SentenceCount
        {
            get
            {
                int deleteCount = 0;

                if (Project.Sentences.Items.Count > 0)
                {
                    Step lastStep = Project.Sentences.Items[Project.Sentences.Items.Count - 1];
                    Sentence lastSentence = Project.Sentences.Items.SentenceCollection[Project.Sentences.Items.SentenceCount - 1];
                    if (lastStep.Section.Value == null && lastSentence.Count <= 1)
                        deleteCount = 1;
                }
                return Project.Sentences.SentenceCount - deleteCount;
            }
        }

        protected virtual byte SectionTypeConvert(byte sectionType)
        {
            return sectionType;
        }

        /// <summary>
        /// Returns (step table start, tone start, user-defined table start, data start). Here tone
        /// and user-defined table share the address after the step table. Example: step start 28
        /// with 5 steps gives 48; two user-defined sections add 14 bytes, so data starts at 62.
        /// </summary>
        protected virtual Tuple<uint, uint, uint, uint> CalculateSourceStartAddres(uint sentencesStartAddress, uint stepStartAddress, int stepCount, SpiEncoderProject project)
        {
            uint voiceAddress = (uint)(stepStartAddress + stepCount * 4);
            return Tuple.Create(stepStartAddress, voiceAddress, voiceAddress, voiceAddress + (uint)CalculateUserDefinedSectionLength(GetUserDefinedSection(project)));
        }

        /// <summary>
        /// When the feature is enabled, keeps the user-defined sections whose path is non-empty.
        /// The bool is false here and is only passed on to CalculateUserDefinedSectionLength.
        /// </summary>
        protected virtual Tuple<List<IUserDefinedSection>, bool> GetUserDefinedSection(SpiEncoderProject project)
        {
            List<IUserDefinedSection> result = new List<IUserDefinedSection>();
            if (project.UserDefinedSection.Enabled)
            {
                result.AddRange(Project.UserDefinedSection.Items.Where(section => { return section.Path.Value != null && section.Path.Value != ""; }));
            }
            return Tuple.Create(result, false);
        }

        /// <summary>
        /// Table size is a ushort count, one uint per section and a trailing uint size, e.g. 2 +
        /// 3*4 + 4 = 18 bytes for three sections. An empty list reserves nothing.
        /// </summary>
        protected virtual uint CalculateUserDefinedSectionLength(Tuple<List<IUserDefinedSection>, bool> information)
        {
            if (information.Item1.Count != 0)
                return (uint)(2 + information.Item1.Count * 4 + 4);
            return 0;
        }

        /// <summary>
        /// Must run after WriterData, which assigns each section's Address and RomSize. It patches
        /// the table address into header offset 10, writes the table at its reserved place, then
        /// restores the position so later appends continue where they were.
        /// </summary>
        protected virtual void WriterUserDefinedSections(BinaryWriter binaryWriter, SpiEncoderProject project, uint userDefinedStartAddress)
        {
            List<IUserDefinedSection> items = GetUserDefinedSection(project).Item1;
            if (items.Count == 0)
                return;
            long currentPos = this.Position;
            this.Position = BinFileStartAddress + OffsetAddress + 2 + 8;
            binaryWriter.Write(userDefinedStartAddress);
            this.Position = userDefinedStartAddress + OffsetAddress;
            binaryWriter.Write((ushort)items.Count);
            uint userDefinedSize = 0;
            foreach (IUserDefinedSection iu in items)
            {
                // Packs the 4-bit type into bits 28-31 and the address into the low 28 bits, e.g.
                // type 3 at 0x1234 gives 0x30001234.
                binaryWriter.Write(((uint)(UserDefinedSectionSectionTypeConvert(iu) << 28) & 0xf0000000) | (((uint)iu.Address) & 0x0fffffff));
                userDefinedSize = (uint)iu.RomSize;
            }
            // Each loop pass overwrites userDefinedSize, so the value written here is the RomSize
            // of the last entry.
            binaryWriter.Write(userDefinedSize);
            this.Position = currentPos;
        }

        protected virtual void WriterBinFileLength(BinaryWriter binaryWriter, SpiEncoderProject project)
        {

        }

        /// <summary>
        /// Only the low 4 bits of the result survive the shift into bits 28-31 of step and sentence
        /// words. WriterStep may pass a null section.
        /// </summary>
        protected abstract byte SentencesSectionSectionTypeConvert(ISection section);

        protected abstract byte UserDefinedSectionSectionTypeConvert(IUserDefinedSection section);
        
        protected abstract void WriterOptionSetting(BinaryWriter binaryWriter, SpiEncoderProject project);

        protected abstract void WriterTone(BinaryWriter binaryWriter, ToneFile toneFile, uint toneStartAddress);

        /// <summary>
        /// Called right after the section's Address is set and before its data, so these header
        /// bytes sit at the section's recorded address.
        /// </summary>
        protected abstract void WriterSectionHeaderInformation(BinaryWriter binaryWriter, Voice_Section section);

        /// <summary>
        /// Builds Steps, the list the step table is written from, then derives the layout. A
        /// sentence with more than one real step contributes all its steps. A single-step sentence
        /// is listed only if that step is Mute; otherwise WriterSentence encodes it directly in the
        /// sentence table. The trailing null-section step is excluded from the size test and
        /// removed if it ends Steps.
        /// </summary>
        private Tuple<uint, uint, uint, uint> CalculateAddress()
        {
            uint sentencesStartAddress = SentencesStartAddress;
            // The step table starts after one uint per sentence, e.g. 16 + 3*4 = 28.
            if (SentenceCount != 0)
                sentencesStartAddress += (ushort)SentenceCount * 4u;
            Steps = new List<Step>();
            Step delete = null;
            if (Project.Sentences.Items.Count > 0 && Project.Sentences.Items[this.Project.Sentences.Items.Count - 1].Section.Value == null)
                delete = Project.Sentences.Items[Project.Sentences.Items.Count - 1];
            for (int i = 0; i < SentenceCount; i++)
            {
                int deleteCount = (Project.Sentences.Items.SentenceCollection[i].Contains(delete) ? 1 : 0);
                if (Project.Sentences.Items.SentenceCollection[i].Count - deleteCount > 1)
                    Steps.AddRange(Project.Sentences.Items.SentenceCollection[i]);
                else if (Project.Sentences.Items.SentenceCollection[i][0].Section.Value?.SectionType == SectionTypes.Mute)
                    Steps.Add(Project.Sentences.Items.SentenceCollection[i][0]);
            }
            if (Steps.Count > 0 && Steps[Steps.Count - 1].Equals(delete))
                Steps.RemoveAt(Steps.Count - 1);

            return CalculateSourceStartAddres(this.SentencesStartAddress, sentencesStartAddress, Steps.Count, Project);
        }

        /// <summary>
        /// Header layout: ushort sentence count, ushort chip family with the function in the high
        /// byte, ushort data format (200 for version 2.0), uint zero, then zero fill to 16 bytes
        /// past the start.
        /// </summary>
        private void WriterBaseInformation()
        {
            this.Position = OffsetAddress;
            if (SentenceCount != 0)
                _bw.Write((ushort)SentenceCount);
            else
                _bw.Write((ushort)0);
            _bw.Write((ushort)(GetChipFamily | GetChipFunction << 8));
            _bw.Write(GetDataFormat);
            _bw.Write((uint)0);
            // Padding is tested against the stream Length, so it only extends a shorter stream and
            // leaves existing bytes alone.
            while (this.Length < BinFileStartAddress + BaseInformationSize + OffsetAddress)
                _bw.Write((byte)0);
                
        }

        /// <summary>
        /// Writes one uint per sentence that has at least one step. If the first step is in Steps,
        /// the word points into the step table: step start 28 and index 2 give 36. Otherwise the
        /// word is type&lt;&lt;28 plus the mark number (low 16 bits) or the section address (low 28
        /// bits).
        /// </summary>
        private void WriterSentence(uint stepStartAddress)
        {
            // Zero-fills up to the table start when the stream is shorter, so the bytes before the
            // table are defined.
            if (Length < SentencesStartAddress + OffsetAddress)
                _bw.Write(new byte[SentencesStartAddress + OffsetAddress - Length]);
            this.Position = SentencesStartAddress + OffsetAddress;
            for (int i = 0; i < SentenceCount; i++)
            {
                if (Project.Sentences.Items.SentenceCollection[i].Count > 0)
                {
                    Step step = Project.Sentences.Items.SentenceCollection[i][0];
                    var index = Steps.IndexOf(step);
                    if (index != -1)
                    {
                        uint temp = 0;
                        temp |= (uint)((stepStartAddress + 4 * index) & 0x0fffffff);
                        _bw.Write(temp);
                    }
                    else
                    {
                        uint temp = ((uint)SentencesSectionSectionTypeConvert(step.Section.Value) << 28);
                        bool mark = false;
                        if (step.Section.Value.SectionType == SectionTypes.Mark)
                        {
                            MarkSection ms = step.Section.Value as MarkSection;
                            if (ms != null)
                            {
                                temp |= (uint)(ms.Number.Value & 0xffff);
                                mark = true;
                            }
                        }
                        if (!mark)
                            temp |= (uint)(step.Section.Value.Address & 0x0fffffff);
                        _bw.Write(temp);
                    }
                }
            }
            // The hook gets the range from the table start to the end of the last word, so an
            // override can rewrite the table in place.
            if (SentenceCount != 0)
                SentenceEncryption(_bw, Project,SentencesStartAddress + OffsetAddress, Position);
        }

        protected virtual void SentenceEncryption(BinaryWriter writer, SpiEncoderProject project, uint startAddress, long endAddress)
        {

        }

        /// <summary>
        /// Writes one uint per entry of Steps, in order. The type goes in bits 28-31, and bit 27 is
        /// set on the last step of its sentence. The payload is the mute value or address in 27
        /// bits, or a mark number in 16 bits. Example: type 2, last step, address 0x100 gives
        /// 0x28000100.
        /// </summary>
        private void WriterStep(uint stepStartAddress)
        {
            if (Length < stepStartAddress + OffsetAddress)
                _bw.Write(new byte[stepStartAddress + OffsetAddress - Length]);
            this.Position = stepStartAddress + OffsetAddress;
            foreach (Step step in Steps)
            {
                Step nextStep = null;
                // Ends holding the last Steps entry with the same SentenceNO; scanning the whole
                // list per step makes this quadratic in the step count.
                foreach (Step item in Steps)
                    if (step.SentenceNO == item.SentenceNO)
                        nextStep = item;
                uint temp = ((uint)SentencesSectionSectionTypeConvert(step.Section.Value) << 28);
                temp |= (uint)((step.Equals(nextStep) ? 1 : 0) << 27);
                if (step.Section.Value != null)
                {
                    switch (step.Section.Value.SectionType)
                    {
                        case SectionTypes.Mute:
                            Voice_Section voiceSection = step.Section.Value as Voice_Section;
                            if (voiceSection != null)
                                temp |= (uint)(voiceSection.Mute.Value & 0x07ffffff);
                            break;
                        case SectionTypes.Mark:
                            MarkSection markSection = step.Section.Value as MarkSection;
                            if (markSection != null)
                              temp |= (uint)(markSection.Number.Value & 0xffff);
                              break;
                        default:
                            temp |= (uint)(step.Section.Value.Address & 0x07ffffff);
                            break;
                    }
                }

                _bw.Write(temp);
            }
        }

        /// <summary>
        /// Appends payloads from the data start and records each section's Address relative to
        /// OffsetAddress, for the step and sentence tables to encode. Only sections with a path
        /// that some step references are written: voice (header then data), MIDI, then actions that
        /// also have a label, each through its modify hook. User-defined resources follow.
        /// </summary>
        protected virtual void WriterData(BinaryWriter binaryWriter, uint voiceStartAddress)
        {
            if (Length < voiceStartAddress + OffsetAddress)
                    binaryWriter.Write(new byte[voiceStartAddress + OffsetAddress - Length]);
            this.Position = voiceStartAddress + OffsetAddress;
            // Records the stream length at the start of the data region;
            // UserDefinedSectionEndAddress at the end records the final length.
            Project.UserDefinedSectionStartAddress = binaryWriter.BaseStream.Length;
            foreach (Voice_Section voiceSection in Project.VoiceSection.Items.Where(section => { return section?.Path != null && section?.Path != "" && Project.Sentences.Items.Any(step => step.Section.Value == section); }))
            {
                voiceSection.Address = Position - OffsetAddress;
                this.WriterSectionHeaderInformation(binaryWriter, voiceSection);
                binaryWriter.Write(VoiceSectionDataModify(voiceSection.Record.Data, voiceSection));
            }
            foreach (Midi_Section midiSection in Project.MidiSection.Items.Where(section => { return section?.Path != null && section?.Path != "" && Project.Sentences.Items.Any(step => step.Section.Value == section); }))
            {
                midiSection.Address = Position - OffsetAddress;
                binaryWriter.Write(MidiSectionDataModify(midiSection.Record.Data.ToArray(), midiSection));
            }
            foreach (Action_Section actionSection in Project.ActionSection.Items.Where(section => { return section?.Path != null && section?.Path != "" && section?.ActionLabel != null && section?.ActionLabel != "" && Project.Sentences.Items.Any(step => step.Section.Value == section); }))
            {
                actionSection.Address = Position - OffsetAddress;
                binaryWriter.Write(ActionSectionDataModify(actionSection.Record.Data.ToArray(), actionSection));
            }
            var userDefinedSection = GetUserDefinedSection(Project).Item1;
            for (int i = 0; i < userDefinedSection.Count; i++)
            {
                IUserDefinedSection section = userDefinedSection[i];
                // Pads with 0xFF up to the section's alignment, e.g. length 0x1234 with alignment
                // 0x100 adds 0xCC bytes to reach 0x1300.
                if (section.Alignment.Value != 0 && binaryWriter.BaseStream.Length % section.Alignment.Value != 0)
                {
                    int length = section.Alignment.Value - (int)(binaryWriter.BaseStream.Length % section.Alignment.Value);
                    binaryWriter.Write(Enumerable.Repeat((byte)0xff, length).ToArray(), 0, length);
                }
                section.Address = Length - OffsetAddress;
                var modifyAddress = Position;
                binaryWriter.Write(section.ResourceData.ToArray());
                if (section.Padding.Value != 0)
                    binaryWriter.Write(Enumerable.Repeat((byte)0xff, section.Padding.Value).ToArray(), 0, section.Padding.Value);
                // RomSize counts the resource bytes plus Padding, but not the alignment fill
                // written before them.
                section.RomSize = Position - modifyAddress;
                // When the next section has no alignment of its own, this section's alignment is
                // applied after it so the following data still starts aligned.
                if (i != userDefinedSection.Count - 1 && section.Alignment.Value != 0 && userDefinedSection[i + 1].Alignment.Value == 0)
                {
                    int length = section.Alignment.Value - (int)(binaryWriter.BaseStream.Length % section.Alignment.Value);
                    binaryWriter.Write(Enumerable.Repeat((byte)0xff, length).ToArray(), 0, length);
                }
            }
            Project.UserDefinedSectionEndAddress = binaryWriter.BaseStream.Length;
        }

        /// <summary>
        /// Identity hooks: an override may transform the payload, and the returned array's length
        /// decides how far the data region advances.
        /// </summary>
        protected virtual byte[] VoiceSectionDataModify(byte[] buffer, Voice_Section section)
        {
            return buffer;
        }

        protected virtual byte[] MidiSectionDataModify(byte[] buffer, Midi_Section section)
        {
            return buffer;
        }

        protected virtual byte[] ActionSectionDataModify(byte[] buffer, Action_Section section)
        {
            return buffer;
        }

        /// <summary>
        /// The code lands in the low byte of the header's second word; unlisted chips share code 0
        /// with VALRATRA.
        /// </summary>
        private ushort GetChipFamily
        {
            get
            {
                switch (Project.Info.Chip.Value)
                {
                    case ChipSeries.VALRATRA: return 0x0000;
                    case ChipSeries.NY6: return 0x0003;
                    case ChipSeries.NX1: return 0x0004;
                    default: return 0x0000;
                }
            }
        }

        private byte GetChipFunction
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Trailer text whose length differs by chip (9 bytes for VALRATRA, 4 otherwise), so the
        /// trailer size is not fixed.
        /// </summary>
        private string GetChipFamilyString
        {
            get
            {
                switch (Project.Info.Chip.Value)
                {
                    case ChipSeries.VALRATRA: return "VALRATRA ";
                    case ChipSeries.NY6: return "NY6 ";
                    case ChipSeries.NX1: return "NX1 ";
                    default: return "    ";
                }
            }
        }

        /// <summary>
        /// Major*100 + minor of FormatVersion, i.e. 200 for 2.0.
        /// </summary>
        private static ushort GetDataFormat
        {
            get
            {
                return (ushort)(FormatVersion.Major * 100 + FormatVersion.Minor);
            }
        }

        internal static Quaneno.Core.Version FormatVersion
        {
            get
            {
                return new Quaneno.Core.Version(2, 0, 0, 0);
            }
        }

        /// <summary>
        /// Combines the two parsed values as first*100 + second, the same scheme as the data
        /// format.
        /// </summary>
        private static uint GetToolVersion
        {
            get
            {
                return (uint)(StringUtils.ParseInteger("2", 1024) * 100 + StringUtils.ParseInteger("14", 1024));
            }
        }

        /// <summary>
        /// Order matters: WriterData runs first because it assigns the Address values the tables
        /// encode. It also pads the stream past the table region, so the tables can be written by
        /// seeking back. Any exception is caught and discarded, so Build returns normally and the
        /// stream may hold a partial image.
        /// </summary>
        private void WriterBinFile(Tuple<uint, uint, uint, uint> addressInformation)
        {
            try
            {
                WriterBaseInformation();
                WriterData(_bw, addressInformation.Item4);
                WriterStep(addressInformation.Item1);
                WriterSentence(addressInformation.Item1);
                WriterTone(_bw, Project.ToneFile, addressInformation.Item2);
                WriterUserDefinedSections(_bw, Project, addressInformation.Item3);
                WriterOptionSetting(_bw, Project);
                WriterBinFileEndInformation();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Appends the trailer at the stream end: a zero int, the tool version, the chip name, the
        /// ASCII tag, then the length hook.
        /// </summary>
        private void WriterBinFileEndInformation()
        {
            this.Position = Length;
            _bw.Write((int)0);
            _bw.Write(GetToolVersion);
            _bw.Write(Encoding.ASCII.GetBytes(GetChipFamilyString));
            _bw.Write(Encoding.ASCII.GetBytes("NYSF"));
            WriterBinFileLength(_bw, this.Project);
        }

        #endregion Methods

        #region Properties

        internal Stream BaseStream
        {
            get
            {
                return _bw.BaseStream;
            }
        }

        /// <summary>
        /// Setting this seeks the shared stream directly; the writers use it to jump back into
        /// reserved regions.
        /// </summary>
        internal long Position { get { return _bw.BaseStream.Position; } set { _bw.BaseStream.Position = value; } }

        internal long Length
        {
            get
            {
                return _outStream.Length;
            }
        }

        #endregion Properties
    }
}
