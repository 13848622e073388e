using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using Quaneno.Audio.Idb3;
using Quaneno.Core;
// ReSharper disable VirtualMemberCallInConstructor

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// One MIDI conversion for a chip family: the songs, the instrument database, the output and
    /// the options that the option file stores for the family.
    /// </summary>
    public abstract class AbstractQMidiConfig
    {
        protected AbstractQMidiConfig(IList<MIDIConverterFileData> midiFile, MIDIConverterFileData idbFile, IOutputStreamProvider outputStreamProvider = null, bool isSPIFlash = false)
        {
            this.MidiFile = new ReadOnlyCollection<MIDIConverterFileData>(midiFile);
            this.IdbFile = idbFile;
            this.OutputStreamProvider = outputStreamProvider;
            this.IsSPIFlash = isSPIFlash;
            // The derived family sets its channel count in a property initializer, which runs
            // before this constructor.
            this.MIDIChannel = this.DefaultMIDIChannel;
            this.TotalProgress = new RelayProgressHandler((progress, state) =>
            {
                this.ProgressChange?.Invoke(this, new ProgressChangedEventArgs(progress, state));
            });
        }

        /// <summary>
        /// Reads every song and the instrument database from their paths at once; a null database
        /// path gives no database.
        /// </summary>
        protected AbstractQMidiConfig(IEnumerable<string> midiFilePath, string idbFilePath, IOutputStreamProvider outputStreamProvider = null, bool isSPIFlash = false)
            : this(midiFilePath.Select(filePath => new MIDIConverterFileData(filePath)).ToList(),
                   idbFilePath == null ? null : new MIDIConverterFileData(idbFilePath),
                   outputStreamProvider,
                   isSPIFlash)
        {
        }

        public abstract ChipFamily ChipFamily { get; }

        /// <summary>
        /// MIDI channels the family converts when the option file sets none.
        /// </summary>
        internal abstract int DefaultMIDIChannel { get; }

        /// <summary>
        /// Whether the frequency table is widened by the pitch shift range.
        /// </summary>
        protected abstract bool SupportPhTableExtend { get; }

        /// <summary>
        /// Semitones the frequency table reaches beyond each sub-patch's pitch range.
        /// </summary>
        internal int ExtendRange => this.SupportPhTableExtend ? this.PitchShift : 0;

        public ReadOnlyCollection<MIDIConverterFileData> MidiFile { get; internal set; }

        public MIDIConverterFileData IdbFile { get; internal set; }

        public IOutputStreamProvider OutputStreamProvider { get; }

        /// <summary>
        /// Version of the option file the settings were read from.
        /// </summary>
        public int Version { get; set; }

        public virtual int SystemClock { get; set; }

        /// <summary>
        /// Firmware time base in milliseconds, 0.128 or 0.256.
        /// </summary>
        public double TimeBase { get; set; } = 0.256;

        public virtual double EnvelopeServiceTime { get; set; } = 5.12;

        /// <summary>
        /// Milliseconds a head-only sample takes to fade out when it has no release of its own.
        /// </summary>
        public double EnvelopeDecayTime { get; set; } = 50;

        public int MIDIChannel { get; set; }

        /// <summary>
        /// Semitones a song may be shifted up or down at run time.
        /// </summary>
        public byte PitchShift { get; set; }

        public bool NoiseFilter { get; set; }

        public bool DynamicAllocation { get; set; }

        public virtual bool IsFullMidi { get; set; }

        public bool IsEncrypt { get; internal set; } = true;

        public bool IsSPIFlash { get; internal set; }

        public abstract SpiAccessMode SPIAccessMode { get; set; }

        public virtual MidiChipSeries ChipSeries { get; set; } = MidiChipSeries.UNKNOWN;

        public virtual int DacFIFOCount { get; internal set; }

        public virtual int SpiFIFOCount { get; internal set; }

        internal bool CodeSizeOptimization { get; set; }

        internal bool PitchBendFixedFactor { get; set; } = true;

        internal bool NY5Compatible { get; set; }

        internal MidiFormatVersion MidiFormatVersion { get; set; } = MidiFormatVersion.V2;

        /// <summary>
        /// Largest vibrato depth in semitones; the conversion raises it to what the patches need.
        /// </summary>
        internal int VibratoSemitone { get; set; }

        /// <summary>
        /// Envelope files of the instrument database, set when the database is read.
        /// </summary>
        internal List<EvFile> EnvFiles { get; set; } = new List<EvFile>();

        /// <summary>
        /// Facts about the converted songs, set before the instrument tables are written.
        /// </summary>
        internal IConvertedMidiInfo ConvertedMidiInfo { get; set; }

        /// <summary>
        /// Settings of other chip families that are written to the option file beside these.
        /// </summary>
        public Dictionary<ChipFamily, AbstractQMidiConfig> OtherOptions { get; } = new Dictionary<ChipFamily, AbstractQMidiConfig>();

        internal CancellationTokenSource CancellationTokenSource { get; set; } = new CancellationTokenSource();

        public CancellationToken Token => this.CancellationTokenSource.Token;

        public void Cancel()
        {
            this.CancellationTokenSource.Cancel();
        }

        public event EventHandler<ProgressChangedEventArgs> ProgressChange;

        internal RelayProgressHandler TotalProgress { get; }
    }
}
