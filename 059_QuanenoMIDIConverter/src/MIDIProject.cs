/*
 * Produces the assembler-side text files for a converted MIDI project and collects the figures
 * they need. NY7ConvertedMidiInfo is built first from the MIDI info providers and the used
 * patches. Its constructor resets its properties, wraps each provider in a MidiParser, merges
 * per-file flags and maxima, and sorts the instrument and drum IDs. NY7DefineMIDIProjectWriter
 * reads those results through an IMd3FileConvertToM7XFileResult and the static ConversionSettings
 * to write MIDI_Project.dat and MIDI_Project.h, numbering MIDI files by their position in
 * MidiParserInfo in both. RomSizeInfo separately writes RomSizeInfo.dat, a size report whose rows
 * are summed into a running total.
 */
using System;
using System.IO;
using System.Linq;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Idb2.MetaData;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Quaneno.MIDIConverter.VALRATRA;

namespace Quaneno.MIDIConverter {
    /// <summary>
    /// Writes a plain-text ROM size report to RomSizeInfo.dat in the target folder and keeps the
    /// summed size. The writer is opened in the constructor and is closed only by
    /// PrintConvertDataRomSizeInfo.
    /// </summary>
    public class RomSizeInfo {
        #region Private Fields
        private readonly StreamWriter sw;
        private readonly ReadOnlyCollection<Im7XFileInfo> _m7XFileList;
        private readonly IPatchCollection _timbreInfo;
        /// <summary>
        /// Running sum, in words, of every row written. It starts at 0 and only grows, so
        /// TotalRomSize is complete only after PrintConvertDataRomSizeInfo has run.
        /// </summary>
        private int _totalSize;
        #endregion Private Fields

        #region Public Constructors
        public RomSizeInfo(string targetFolder, ReadOnlyCollection<Im7XFileInfo> m7XFile, IPatchCollection timbreInfo) {
            // The StreamWriter creates or overwrites the file as soon as the object is built,
            // before anything is printed.
            this.sw = new StreamWriter(targetFolder + "\\" + "RomSizeInfo.dat");
            this._m7XFileList = m7XFile;
            this._timbreInfo = timbreInfo;
        }
        #endregion Public Constructors

        #region Public Properties
        public int TotalRomSize {
            get { return this._totalSize; }
        }
        #endregion Public Properties

        #region Public Methods
        /// <summary>
        /// Writes the MIDI section, then the instrument and percussion sections, which end with the
        /// total, then closes the writer. Call it once: after Close, further writes to the
        /// StreamWriter throw ObjectDisposedException.
        /// </summary>
        public void PrintConvertDataRomSizeInfo() {
            this.PrintMidiInfo();
            this.PrintTimbreInfo();
            this.Close();
        }
        #endregion Public Methods

        #region Private Methods
        private void PrintMidiInfo() {
            this.sw.WriteLine("MIDI Information\n");
            string title = string.Format("{0,-20}{1,12}\n", "Midi File Name", "M7X ROM Size(Word)");
            this.sw.WriteLine(title);

            foreach (Im7XFileInfo midiFile in this._m7XFileList) {
                // Length is halved with integer division to give words. A length of 1001 reports
                // 500, and that same value is added to the total.
                string formatM7XRomSize = string.Format("{0,-20}{1,8}", midiFile.Name, midiFile.Length / 2);
                this.sw.WriteLine(formatM7XRomSize);
                this._totalSize += midiFile.Length / 2;
            }
            this.sw.WriteLine("--------------------------------------------------------");
        }

        private void PrintTimbreInfo() {
            this.sw.WriteLine("\n");
            this.sw.WriteLine("Instrument Information\n");
            // The header's column widths must stay in step with the row format below, field for
            // field, or the columns stop lining up.
            string title = string.Format("{0,-10}{1,30}{2,30}{3,30}{4,16}{5,14}{6,15}{7,30}{8,15}{9,30}\n", "GM No.", "Name", "Subpatch", "Source", "Sample Rate", "Mode", "Quality", "Timbre Rom Size(AD)(Word)", "(SR)(Word)", "Envelope Rom Size(Word)");
            this.sw.WriteLine(title);

            // Non-percussion patches get one row per subpatch, and each subpatch's AD size, SR
            // size and halved envelope size are all added to the total. Example: AD 300, SR 200
            // and En7RomSizeinByte 65 add 300 + 200 + 32 = 532.
            foreach (var timbre in this._timbreInfo.Where(timbre => !timbre.IsPercussion)) {
                foreach (PatchContent subpatch in timbre.SubPatches) {
                    string info = string.Format("{0,-10}{1,30}{2,30}{3,30}{4,16}{5,14}{6,15}{7,30}{8,15}{9,30}", timbre.Id, timbre.Name, subpatch.Name,
                        subpatch.PatchBase.WaveSourceFileName, subpatch.SampleRate, subpatch.PatchBase.UsedWaveMode, subpatch.AdPatchQulity,
                        subpatch.AdRomSize, subpatch.SrRomSize, subpatch.PatchBase.En7RomSizeinByte / 2);
                    this.sw.WriteLine(info);
                    this._totalSize += subpatch.AdRomSize;
                    this._totalSize += subpatch.SrRomSize;
                    this._totalSize += subpatch.PatchBase.En7RomSizeinByte / 2;
                }
            }
            this.sw.WriteLine("--------------------------------------------------------");
            this.sw.WriteLine("\n");
            this.sw.WriteLine("Percussion Information\n");
            string pTitle = string.Format("{0,-10}{1,30}{2,30}{3,16}{4,14}{5,15}{6,30}{7,15}{8,30}\n", "GM No.", "Name", "Source", "Sample Rate", "Mode", "Quality", "Timbre Rom Size(AD)(Word)", "(SR)(Word)", "Envelope Rom Size(Word)");
            this.sw.WriteLine(pTitle);

            // Percussion patches are read through their single Content rather than SubPatches, so
            // each gives exactly one row. The source column shows the AD patch's FilePath instead
            // of WaveSourceFileName.
            foreach (var timbre in this._timbreInfo.Where(timbre => timbre.IsPercussion)) {
                string info = string.Format("{0,-10}{1,30}{2,30}{3,16}{4,14}{5,15}{6,30}{7,15}{8,30}", timbre.Id, timbre.Name, timbre.Content.AdPatch.FilePath,
                    timbre.Content.SampleRate, timbre.Content.PatchBase.UsedWaveMode, timbre.Content.AdPatchQulity,
                    timbre.Content.AdRomSize, timbre.Content.SrRomSize, timbre.Content.PatchBase.En7RomSizeinByte / 2);
                this.sw.WriteLine(info);
                this._totalSize += timbre.Content.AdRomSize;
                this._totalSize += timbre.Content.SrRomSize;
                this._totalSize += timbre.Content.PatchBase.En7RomSizeinByte / 2;
            }
            this.sw.WriteLine("--------------------------------------------------------");
            this.sw.WriteLine("\n");
            // The printed total covers the MIDI data, instruments and percussion together, because
            // all three sections add into the same field.
            this.sw.WriteLine("Total Rom Size(Word) : " + this._totalSize);
        }

        private void Close() {
            this.sw.Close();
        }
        #endregion Private Methods
    }

    /// <summary>
    /// Static writers for the two assembler project files. Both read the same MidiParserInfo list,
    /// so the N-th MIDI file is MIDI_N in the .dat and MIDIN_MaxCh in the .h.
    /// </summary>
    public static class NY7DefineMIDIProjectWriter {
        public static void WriteMIDI_Project(IMd3FileConvertToM7XFileResult result, string targetFolder) {
            StreamWriter sw = new StreamWriter(targetFolder + "\\" + "MIDI_Project.dat");
            int midiCount = result.ConvertedM7XInfo.MidiParserInfo.Count();
            List<MidiParser> midiParsers = result.ConvertedM7XInfo.MidiParserInfo;
            // T_MID_AddrByIdx holds two DW words per MIDI file, in list order, and is assembled
            // only when MID_PlayByIdx is ON. Each pair is built with assembler operators from
            // parts of the matching L_MIDI_i label written below.
            sw.WriteLine("T_MID_AddrByIdx: ");
            sw.WriteLine("IF (MID_PlayByIdx == ON)");
            // For three files this emits six DW lines, referring to L_MIDI_0, L_MIDI_1 and
            // L_MIDI_2.
            for (int i = 0; i < midiCount; i++) {
                string midiData = "MIDI_" + i;
                sw.WriteLine("\tDW\t(Mid0 L_{0} << 8) | (Low L_{0})", midiData);
                sw.WriteLine("\tDW\t(High L_{0} << 4) | (Mid1 L_{0})", midiData);
            }
            sw.WriteLine("ENDIF");
            sw.WriteLine();

            // The suffix counts up from 0 in the same order as the table loop above, which is what
            // makes each table entry point at the right label.
            int m7xNameSuffix = 0;
            foreach (MidiParser par in midiParsers) {
                // The include uses the parser's file name without directory or extension, passed
                // through AssemblerDefect.RegenFileName, with .m7x appended under MIDI_lib.
                string fileName = AssemblerDefect.RegenFileName(Path.GetFileNameWithoutExtension(par.FilePath));
                sw.WriteLine("L_MIDI_" + m7xNameSuffix++ + ":");
                // With encryption on, the data is pulled in with #includata instead of #include;
                // the path is the same either way.
                if (ConversionSettings.IsEncrypt) {
                    sw.WriteLine("\t#includata" + "\t\"MIDI_lib" + "\\" + fileName + ".m7x\"");
                } else {
                    sw.WriteLine("\t#include" + "\t\"MIDI_lib" + "\\" + fileName + ".m7x\"");
                }
            }
            sw.WriteLine();
            // The instrument table follows the MIDI data under L_Ins_table and is pulled in from
            // instable.dat by name; this method does not write that file.
            sw.WriteLine("L_Ins_table:");
            sw.WriteLine("#include" + "\t\"" + "instable.dat" + "\"");
            sw.Close();
        }

        /// <summary>
        /// Writes MIDI_Project.h as a list of EQU constants, taken from ConversionSettings, from
        /// the merged NY7ConvertedMidiInfo, or as fixed values.
        /// </summary>
        public static void WriteMIDI_Define(IMd3FileConvertToM7XFileResult result, string targetFolder) {
            StreamWriter sw = new StreamWriter(targetFolder + "\\" + "MIDI_Project.h");
            int midiCount = result.ConvertedM7XInfo.MidiParserInfo.Count();
            List<MidiParser> midiParsers = result.ConvertedM7XInfo.MidiParserInfo;
            NY7ConvertedMidiInfo totalM7XInfo = result.ConvertedM7XInfo;
            // Body is 0x01 for the NX47_NX48_NX49 series and 0x04 for any other series. CPU_CLK is
            // 0x02 only when SystemClock equals exactly 2E6, and 0x04 otherwise.
            sw.WriteLine("Body\tEQU\t{0}", ConversionSettings.ChipSeries == ChipSeriesEnum.NX47_NX48_NX49 ? 0x01 : 0x04);
            sw.WriteLine("CPU_CLK\tEQU\t{0}", ConversionSettings.SystemClock == 2E6 ? 0x02 : 0x04);
            int output = 0;
            // Each known mode sets its code and jumps into the None case, which writes everything;
            // None itself keeps output at 0. Example: DAC writes Output_Mode 3. Any other value
            // throws ArgumentOutOfRangeException after Body and CPU_CLK have been written.
            switch (ConversionSettings.VoiceOutputMode) {
                case VoiceOutputModeEnum.Auto_Detect: output = 0x04; goto case VoiceOutputModeEnum.None;
                case VoiceOutputModeEnum.DAC: output = 0x03; goto case VoiceOutputModeEnum.None;
                case VoiceOutputModeEnum.Push_Pull: output = 0x02; goto case VoiceOutputModeEnum.None;
                case VoiceOutputModeEnum.PWM: output = 0x01; goto case VoiceOutputModeEnum.None;
                case VoiceOutputModeEnum.None:
                    sw.WriteLine("Output_Mode\tEQU\t{0}", output);
                    sw.WriteLine("PP_Gain\tEQU\t{0}", ConversionSettings.GainIndex);
                    sw.WriteLine("Init_Vol\tEQU\t{0}", ConversionSettings.InitialVolume);
                    sw.WriteLine("Interpolation\tEQU\t{0}", 0x01);
                    // MID_BaseTime is 128 only when TimeBase equals exactly 128.0 / 1000 as a
                    // double. Any other value, however close, writes 256.
                    sw.WriteLine("MID_BaseTime\tEQU\t{0}", ConversionSettings.TimeBase == 128.0D / 1000 ? 128 : 256);
                    sw.WriteLine("MID_DrumUse\tEQU\t{0}", totalM7XInfo.UsedDrum ? 0x01 : 0x00);
                    // MID_Event is 1 as soon as any file has a marker event, because
                    // UsedMarkerCount is the sum over all files.
                    sw.WriteLine("MID_Event\tEQU\t{0}", totalM7XInfo.UsedMarkerCount == 0 ? 0x00 : 0x01);
                    sw.WriteLine("MID_PitchBend\tEQU\t{0}", totalM7XInfo.UsedPitchbend ? 0x01 : 0x00);
                    sw.WriteLine("MID_Vibrato\tEQU\t{0}", ConversionSettings.VibratoSemitone == 0 ? 0x00 : 0x01);
                    // PitchBendRange and RealUsedMaxMIDIChannel both start at -1 in
                    // NY7ConvertedMidiInfo, so with no MIDI files they are written as -1.
                    sw.WriteLine("D_MID_PitchBendRg\tEQU\t{0}", totalM7XInfo.PitchBendRange);
                    sw.WriteLine("D_MID_VibratoRg\tEQU\t{0}", ConversionSettings.VibratoSemitone);
                    sw.WriteLine("D_MID_VibratoSize\tEQU\t{0}", 0x02);
                    sw.WriteLine("D_MID_TabSize\tEQU\t{0}", 12);
                    sw.WriteLine("D_MID_DecCh\tEQU\t{0}", totalM7XInfo.RealUsedMaxMIDIChannel);
                    sw.WriteLine("D_MID_Num\tEQU\t{0}", midiCount);
                    // The product is a double written with default formatting, so a whole number
                    // prints without a decimal point while a fractional product keeps its digits.
                    sw.WriteLine("D_MID_EnvTime\tEQU\t{0}", ConversionSettings.EnvelopeServiceTime * 1000.0D);
                    sw.WriteLine("D_MID_InstNum\tEQU\t{0}", totalM7XInfo.InstrumentDict.Count);
                    // DrumNumberList keeps duplicates, so a drum Id used by two patches is counted
                    // twice here.
                    sw.WriteLine("D_MID_DrumNum\tEQU\t{0}", totalM7XInfo.DrumNumberList.Count);
                    sw.WriteLine("D_MID_EvtSize0\tEQU\t{0}", 0x04);
                    sw.WriteLine("D_MID_EvtSize1\tEQU\t{0}", 0x02);
                    sw.WriteLine("D_MID_EvtSize2\tEQU\t{0}", 0x02);
                    sw.WriteLine("D_MID_EvtSize3\tEQU\t{0}", 0x02);
                    sw.WriteLine("D_MID_EvtSize4\tEQU\t{0}", 0x02);
                    sw.WriteLine("D_MID_EvtSize5\tEQU\t{0}", 0x03);
                    sw.WriteLine("D_MID_EvtSize6\tEQU\t{0}", 0x03);
                    sw.WriteLine("D_MID_EvtSize7\tEQU\t{0}", 0x02);
                    sw.WriteLine("D_MID_EvtSize8\tEQU\t{0}", 0x03);
                    sw.WriteLine("D_MID_EvtSize9\tEQU\t{0}", 0x02);
                    sw.WriteLine("D_MID_EvtSizeA\tEQU\t{0}", 0x02);
                    sw.WriteLine("D_MID_EvtSizeB\tEQU\t{0}", 0x02);
                    sw.WriteLine("D_MID_EvtSizeC\tEQU\t{0}", 0x02);
                    sw.WriteLine("D_MID_EvtSizeD\tEQU\t{0}", 0x02);
                    sw.WriteLine("D_MID_EvtSizeE\tEQU\t{0}", 0x02);
                    sw.WriteLine("D_MID_EvtSizeF\tEQU\t{0}", 0x02);
                    // The overall channel count is capped at 8: 11 writes 8 and 5 writes 5. With
                    // no files it stays -1.
                    sw.WriteLine("MIDI_MaxCh\tEQU\t{0}", totalM7XInfo.UsedChannelCount > 8 ? 0x08 : totalM7XInfo.UsedChannelCount);
                    sw.WriteLine();
                    int midiNameSuffix = 0;

                    // Per-file channel counts get the same cap of 8. They are numbered from 0 in
                    // MidiParserInfo order, matching L_MIDI_i in MIDI_Project.dat.
                    foreach (MidiParser par in midiParsers) {
                        int chCount = par.UsedChannelCount;
                        sw.WriteLine("MIDI" + midiNameSuffix++ + "_MaxCh" + "\t" + "EQU" + "\t" + (chCount > 8 ? 0x08 : chCount));
                    }
                    sw.Close();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    /// <summary>
    /// Merges figures across all MIDI files and the used patches into one summary that the project
    /// writers read. All values are set in the constructor and are read-only from outside.
    /// </summary>
    public class NY7ConvertedMidiInfo {
        #region Public Constructors
        public NY7ConvertedMidiInfo(List<NY7MidiInfoProvider> midiFiles, ICollection<IdbFileV2Patch> usedPatches) {
            // Must run first: it creates InstrumentDict and DrumNumberList, which GetTimbreInfo
            // adds to, and sets the starting values that GetTotalM7XInfo sums and compares
            // against.
            this.InitialPropertyValue();
            this.MidiParserInfo = new List<MidiParser>();
            // One MidiParser per provider, in the same order, so list positions line up with
            // midiFiles.
            foreach (NY7MidiInfoProvider info in midiFiles) this.MidiParserInfo.Add(new MidiParser(info));
            this.GetTotalM7XInfo(midiFiles);
            this.GetTimbreInfo(usedPatches);
        }
        #endregion Public Constructors

        #region Public Properties
        public List<MidiParser> MidiParserInfo { get; private set; }

        public int UsedPatchCount { get; private set; }

        public int UsedChannelCount { get; private set; }

        public int UsedMarkerCount { get; private set; }

        public bool UsedPitchbend { get; private set; }

        public bool UsedVibrato { get; private set; }

        public int PitchBendRange { get; private set; }

        public int RealUsedMaxMIDIChannel { get; private set; }

        public bool UsedDrum { get; private set; }

        public SortedDictionary<int, MidiUsedPitch> InstrumentDict { get; private set; }

        public List<int> DrumNumberList { get; private set; }
        #endregion Public Properties

        #region Private Methods
        private void InitialPropertyValue() {
            this.UsedPitchbend = false;
            this.UsedVibrato = false;
            this.UsedDrum = false;
            // The -1 starting values let the first file's value, even 0, win the max comparisons.
            // With no files the -1 remains.
            this.UsedChannelCount = -1;
            this.UsedMarkerCount = 0;
            this.PitchBendRange = -1;
            this.RealUsedMaxMIDIChannel = -1;
            this.InstrumentDict = new SortedDictionary<int, MidiUsedPitch>();
            this.DrumNumberList = new List<int>();
        }

        /// <summary>
        /// Counts add up over files, each flag becomes true if any file sets it, and the three int
        /// values keep the largest seen. Example: channel counts 3 and 6 give UsedChannelCount 6,
        /// and marker counts 2 and 1 give 3.
        /// </summary>
        private void GetTotalM7XInfo(IEnumerable<NY7MidiInfoProvider> midiFiles) {
            foreach (NY7MidiInfoProvider info in midiFiles) {
                this.UsedMarkerCount += info.MarkerEvents.Count;
                if (info.HasPitchBendEvent) this.UsedPitchbend = true;
                if (info.IsVibratoUse) this.UsedVibrato = true;
                if (info.IsDrumUse) this.UsedDrum = true;
                if (info.MaxUsedPitchBendSemitone > this.PitchBendRange) this.PitchBendRange = info.MaxUsedPitchBendSemitone;
                if (info.UsedMIDIMaxChannel > this.RealUsedMaxMIDIChannel) this.RealUsedMaxMIDIChannel = info.UsedMIDIMaxChannel;
                if (info.UsedChannelCount > this.UsedChannelCount) this.UsedChannelCount = info.UsedChannelCount;
            }
        }

        /// <summary>
        /// Percussion patches contribute only their Id to DrumNumberList; every other patch
        /// contributes a pitch range keyed by its Id.
        /// </summary>
        private void GetTimbreInfo(ICollection<IdbFileV2Patch> usedPatches) {
            this.UsedPatchCount = usedPatches.Count;
            Dictionary<int, MidiUsedPitch> minMaxPitchTable = new Dictionary<int, MidiUsedPitch>();
            foreach (IdbFileV2Patch timbre in usedPatches) {
                if (timbre.IsPercussion) {
                    this.DrumNumberList.Add(timbre.Id);
                } else {
                    // Both bounds start from the VALRATRA limits. Each subpatch moves the lower bound
                    // down to its MinPitch and the upper bound up to its MaxPitch.
                    int maxPitchInTimbre = Constants.NY7MaxPitch;
                    int minPitchInTimbre = Constants.NY7MinPitch;
                    foreach (var patch in timbre.SubPatches) {
                        if (patch.MinPitch <= maxPitchInTimbre) maxPitchInTimbre = patch.MinPitch;
                        if (patch.MaxPitch >= minPitchInTimbre) minPitchInTimbre = patch.MaxPitch;
                    }
                    // Example, with values inside the limits: subpatches spanning MinPitch 40 to
                    // MaxPitch 59 and 60 to 80 give MidiUsedPitch(40, 80). A patch with no
                    // subpatches passes the limits unchanged, as (NY7MaxPitch, NY7MinPitch).
                    // Dictionary.Add throws ArgumentException if two non-percussion patches share
                    // an Id.
                    minMaxPitchTable.Add(timbre.Id, new MidiUsedPitch(maxPitchInTimbre, minPitchInTimbre));
                }
            }
            // Drum IDs are sorted ascending, with duplicates kept.
            this.DrumNumberList.Sort((x, y) => x.CompareTo(y));
            // Entries are copied into InstrumentDict in ascending Id order. Because it is a
            // SortedDictionary, it also enumerates by Id.
            List<int> sortedId = (from c in minMaxPitchTable.Keys select c).ToList();
            sortedId.Sort();
            foreach (int id in sortedId) {
                this.InstrumentDict.Add(id, minMaxPitchTable[id]);
            }
        }
        #endregion Private Methods
    }
}
