/*
 * Holds the generic base for instrument tables, an error type for MIDI file conversion, and the
 * list of files a conversion produced. The table's constructor reorders the caller's patch
 * collection and builds one instrument per patch through abstract factory members, and Export
 * hands the table to an exporter chosen by the subclass. The error type builds its message from a
 * MidiErrorCode chosen by whether a location is present and whether it is a warning. The export
 * record derives the names of its .dat files from the full list of file names.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Quaneno.Audio.Idb2;
using Quaneno.Core;

namespace Quaneno.MIDIConverter.Core
{
    abstract class AbstractInstrumentTable<T> where T : AbstractQMidiConfig
    {
        internal T Config { get; private set; }
        internal AbstractFreqTableCollection FreqTables { get; private set; }
        internal TailTableCollection<T> TailTables { get; } = new TailTableCollection<T>();
        internal HeadTableCollection<T> HeadTables { get; } = new HeadTableCollection<T>();
        internal EnvTableCollection<T> EnvTables { get; } = new EnvTableCollection<T>();
        internal InstrumentCollection<T> Instruments { get; } = new InstrumentCollection<T>();
        protected AbstractInstrumentTable(IPatchCollection patches, T config) =>
            Initialization(patches, config);

        /// <summary>
        /// This method runs from the base constructor, so the overrides GetFreqTableCollection and
        /// GetInstrument execute before the derived constructor body. They must not rely on fields
        /// that the derived constructor sets.
        /// </summary>
        void Initialization(IPatchCollection patches, T config)
        {
            Config = config;
            // The abstract property is read once here, and its result is kept for the lifetime of
            // the table.
            FreqTables = GetFreqTableCollection;

            Instruments.Clear();
            FreqTables.Clear();
            TailTables.Clear();
            HeadTables.Clear();
            EnvTables.Clear();
            int setCount = 0;

            // The sorted copy is materialized with ToList before patches is cleared. Without that
            // copy, clearing would also empty the query.
            List<IdbFileV2Patch> sortedUsedPatches = patches.OrderBy(x => x.Id).ToList();
            patches.Clear();
            // The caller's collection is rewritten with non-percussion patches first and
            // percussion patches after, each group in ascending Id order. For example, Ids 3
            // (percussion), 2 and 1 become 1, 2, 3, and setCount ends at 2.
            foreach (IdbFileV2Patch instPatch in sortedUsedPatches.Where(sortedUsedPatch => !sortedUsedPatch.IsPercussion))
            {
                patches.Add(instPatch);
                setCount++;
            }
            foreach (IdbFileV2Patch percPatch in sortedUsedPatches.Where(sortedUsedPatch => sortedUsedPatch.IsPercussion))
                patches.Add(percPatch);

            foreach (IdbFileV2Patch instPatch in patches)
                Instruments.Add(GetInstrument(this, instPatch), setCount);
        }

        protected abstract AbstractFreqTableCollection GetFreqTableCollection { get; }

        // 各ファイル用メソッド
        protected abstract AbstractInstrument<T> GetInstrument(AbstractInstrumentTable<T> instrumentTable, IdbFileV2Patch patch);

        /// <summary>
        /// A new exporter is obtained for the given stream on every call, and it receives this
        /// table together with its Config.
        /// </summary>
        internal void Export(IOutputStreamProvider outputStreamProvider, Stream stream, IProgressHandler handler) =>
            GetInstrumentTableExporter(stream).Export(outputStreamProvider, this, this.Config, handler);

        protected abstract AbstractInstrumentTableExporter<T> GetInstrumentTableExporter(Stream stream);

    }
    public class MidiConvertMidiFileError : MidiConverterError
    {

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="number">エラー番号</param>
        /// <param name="fileName">ファイル名</param>
        /// <param name="description">説明</param>
        /// <param name="location">位置</param>
        /// <param name="notePitch">音高</param>
        internal MidiConvertMidiFileError(int number, string fileName, string description, bool isWarning, Audio.Midi.MidiLocation location, int notePitch) : base(description, isWarning)
        {
            this.Number = number;
            this.FileName = fileName;
            this.Location = location;
            this.NotePitch = notePitch;
        }
        /// <summary>
        /// 位置
        /// </summary>
        public Audio.Midi.MidiLocation Location { get; }
        /// <summary>
        /// ファイル名
        /// </summary>
        public string FileName { get; }
        /// <summary>
        /// エラー番号
        /// </summary>
        public int Number { get; }
        /// <summary>
        /// 音高
        /// </summary>
        public int NotePitch { get; }

        /// <summary>
        /// The message code depends on whether Location is set, and the IsWarning check below swaps
        /// it for the matching warning code. The arguments are the zero-padded number and the bare
        /// file name. When a location is present, they are followed by channel, measure, beat, tick
        /// and pitch name, and Description always comes last.
        /// </summary>
        internal override string InternalDescription
        {
            get
            {
                Collection.MidiErrorCode code = (Location != null ?
                    Collection.MidiErrorCode.MIDIFileErrorLocationFileHasConvertedPlusMessage :
                    Collection.MidiErrorCode.MIDIFileErrorFileHasConvertedPlusMessage);


                List<object> messageArgs = new List<object>()
                {
                    string.Format("{0:D3}", Number),
                    System.IO.Path.GetFileName(FileName)
                };

                if (Location != null)
                {
                    messageArgs.Add(Location.Channel);
                    messageArgs.Add(Location.Measure);
                    messageArgs.Add(Location.Beat);
                    messageArgs.Add(Location.Tick);
                    messageArgs.Add(Utils.Services.GetPitchName(NotePitch));
                }
                messageArgs.Add(Description);

                if (IsWarning)
                {
                    code = (Location != null ?
                      Collection.MidiErrorCode.MIDIWarningLocationFileHasConvertedPlusMessage :
                      Collection.MidiErrorCode.MIDIWarningFileHasConvertedPlusMessage);
                }

                return Utils.MessageServices.GetMaessage(code, messageArgs.ToArray());
            }
        }
        /// <summary>
        /// FullDescription returns the raw Description, without the formatted prefix that
        /// InternalDescription adds.
        /// </summary>
        public override string FullDescription => this.Description;

        /// <summary>
        /// This builds the same message as InternalDescription but leaves out the file name, so its
        /// argument list is one item shorter and it uses different codes.
        /// </summary>
        public override string ToString()
        {
            Collection.MidiErrorCode code = (Location != null ?
                Collection.MidiErrorCode.MIDIFileErrorLocationMessage :
                Collection.MidiErrorCode.MIDIFileErrorMessage);
            List<object> messageArgs = new List<object>()
            {
                string.Format("{0:D3}", Number)
            };
            if (Location != null)
            {
                messageArgs.Add(Location.Channel);
                messageArgs.Add(Location.Measure);
                messageArgs.Add(Location.Beat);
                messageArgs.Add(Location.Tick);
                messageArgs.Add(Utils.Services.GetPitchName(NotePitch));
            }
            messageArgs.Add(Description);
            if (IsWarning)
            {
                code = (Location != null ?
                  Collection.MidiErrorCode.MIDIWarningLocationMessage :
                  Collection.MidiErrorCode.MIDIWarningMessage);
            }
            return Utils.MessageServices.GetMaessage(code, messageArgs.ToArray());
        }
    }
    /// <summary>
    /// MIDIファイル変換出力情報
    /// </summary>
    public class MidiFileConverterExport
    {
        /// <summary>
        /// 出力アセンブリファイル名の一覧
        /// </summary>
        public ReadOnlyCollection<string> AsmFileNames
        {
            get
            {
                // A new list is built on each read. Only names whose extension equals ".dat"
                // ignoring case are kept, so "SONG.DAT" is included and "song.lst" is not.
                return this.FileNames.Select(fileName => new { fileName, ext = Path.GetExtension(fileName) })
                     .Where(a => string.Compare(a.ext, ".dat", StringComparison.OrdinalIgnoreCase) == 0)
                     .Select(a => a.fileName).ToList().AsReadOnly();
            }
        }
        /// <summary>
        /// 出力ファイル名一覧
        /// </summary>
        public ReadOnlyCollection<string> FileNames { get; internal set; } = new ReadOnlyCollection<string>(new List<string>());
        /// <summary>
        /// ボイス/メロディ符号化形式
        /// </summary>
        public ReadOnlyCollection<VoiceEncodingAlgorithm> VoiceEncodingAlgorithms { get; internal set; } = new ReadOnlyCollection<VoiceEncodingAlgorithm>(new List<VoiceEncodingAlgorithm>());
    }
}
