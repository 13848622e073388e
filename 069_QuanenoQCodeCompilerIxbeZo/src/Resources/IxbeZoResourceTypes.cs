using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.MIDIConverter;
using Quaneno.MIDIConverter.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.Resources;

namespace Quaneno.QCode.Compiler.IxbeZo.Resources
{
    // The sources, convert configs and results the IxbeZo converters work with (V5px voice,
    // QMD melody database, PWM IO data). Configs and sources compare by value, so the cached
    // resource converter reuses a result for the same file with the same settings.

    /// <summary>
    /// An already encoded V5px voice file.
    /// </summary>
    class V5pxSource : SingleFileResource
    {
        public V5pxSource(string filename) : base(filename) { }

        public override bool Equals(object obj)
        {
            return obj is V5pxSource && base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return HashCodeHelper.GetHashCode(base.GetHashCode(), "V5pxSource".GetHashCode());
        }
    }

    /// <summary>
    /// A QMD melody database (MIDI song bundle).
    /// </summary>
    class QmdSource : SingleFileResource
    {
        public QmdSource(string filename) : base(filename) { }

        public override bool Equals(object obj)
        {
            return obj is QmdSource && base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return HashCodeHelper.GetHashCode(base.GetHashCode(), "QmdSource".GetHashCode());
        }
    }

    /// <summary>
    /// The action (vio) files a PWM IO config takes its signals from, by file label.
    /// </summary>
    class PioMultiFileSource : MultiFileSource
    {
        private readonly Dictionary<string, string> paths = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public new void Add(string label, string fileName)
        {
            base.Add(label, fileName);
            paths[label] = fileName;
        }

        public bool TryGetFile(string label, out string path)
        {
            return paths.TryGetValue(label ?? string.Empty, out path);
        }

        public override bool Equals(object obj)
        {
            return obj is PioMultiFileSource && base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return HashCodeHelper.GetHashCode(base.GetHashCode(), "PioMultiFileSource".GetHashCode());
        }
    }

    /// <summary>
    /// A NYW voice: encoded like a WAV voice, and optionally split into its sections.
    /// </summary>
    class NywConvertConfig : Wav2V5pxConvertConfig
    {
        public bool EnableSplit;

        public override bool Equals(object obj)
        {
            var o = obj as NywConvertConfig;
            if (o == null || o.EnableSplit != this.EnableSplit) return false;
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return HashCodeHelper.GetHashCode(base.GetHashCode(), this.EnableSplit, "NywConvertConfig".GetHashCode());
        }
    }

    /// <summary>
    /// A Telrevan voice with its QIO syncs: the software QIO channels (and a masked one, -1 for
    /// none) run by the kernel on SwPortCount ports at ClockInMhz, the hardware PWM channels, and
    /// whether wave marks must be kept.
    /// </summary>
    class Telrevan2V5pxConvertConfig : ResourceConvertConfig
    {
        public VoiceEncodingFactor Factor = Info.DefaultVoiceEncodingFactor;
        public List<int> UsedSwChannels = new List<int>();
        public int MaskedSwChannel = -1;
        public List<int> UsedHwChannels = new List<int>();
        public bool RequireWavemarks;
        public double ClockInMhz = 8;
        public int SwPortCount = 1;

        public override bool Equals(object obj)
        {
            var o = obj as Telrevan2V5pxConvertConfig;
            if (o == null) return false;
            return o.Factor == Factor
                && o.MaskedSwChannel == MaskedSwChannel
                && o.RequireWavemarks == RequireWavemarks
                && o.ClockInMhz == ClockInMhz
                && o.SwPortCount == SwPortCount
                && o.UsedSwChannels.SequenceEqual(UsedSwChannels)
                && o.UsedHwChannels.SequenceEqual(UsedHwChannels);
        }

        public override int GetHashCode()
        {
            var hash = HashCodeHelper.GetHashCode(Factor, MaskedSwChannel, RequireWavemarks, ClockInMhz, SwPortCount, "Telrevan2V5pxConvertConfig".GetHashCode());
            foreach (var ch in UsedSwChannels) hash = HashCodeHelper.GetHashCode(hash, ch);
            foreach (var ch in UsedHwChannels) hash = HashCodeHelper.GetHashCode(hash, ~ch);
            return hash;
        }
    }

    /// <summary>
    /// A PWM IO config: the signals ("file.signal" or X) of its pins in order, the convert mode
    /// and the sampling interval.
    /// </summary>
    class PioConvertConfig : ResourceConvertConfig
    {
        public readonly List<string> Items = new List<string>();
        public PioConvertMode Mode;
        public int SampleIntervalInUs = 1000;

        public override bool Equals(object obj)
        {
            var o = obj as PioConvertConfig;
            if (o == null) return false;
            return o.Mode == Mode && o.SampleIntervalInUs == SampleIntervalInUs
                && o.Items.SequenceEqual(Items, StringComparer.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            var hash = HashCodeHelper.GetHashCode(Mode, SampleIntervalInUs, "PioConvertConfig".GetHashCode());
            foreach (var i in Items) hash = HashCodeHelper.GetHashCode(hash, StringComparer.OrdinalIgnoreCase.GetHashCode(i));
            return hash;
        }
    }

    /// <summary>
    /// A WAV voice encoded into one V5px file.
    /// </summary>
    class Wav2V5pxConvertResult : AbstractIxbeZoResourceConvertResult
    {
        internal Wav2V5pxConvertResult(ResourceSlot slot) : base(slot) { }

        public string TargetFileName { get; set; }
        public int SampleRate { get; set; }

        public override bool OutputExists()
        {
            return !string.IsNullOrEmpty(TargetFileName) && System.IO.File.Exists(TargetFileName);
        }
    }

    /// <summary>
    /// A converted melody database: the assembly file of the songs, the instruments and drums the
    /// songs use and one entry (m0, m1, ...) per song. A failed conversion carries the
    /// converter's messages.
    /// </summary>
    class QmdConvertResult : AbstractIxbeZoResourceConvertResult
    {
        private readonly List<PatchInfo> instruments = new List<PatchInfo>();
        private readonly List<int> drums = new List<int>();
        private readonly List<QCodeMd3FileEntry> entries = new List<QCodeMd3FileEntry>();

        internal QmdConvertResult(ResourceSlot slot) : base(slot)
        {
            Success = true;
        }

        internal QmdConvertResult(ResourceSlot slot, IEnumerable<string> errors) : base(slot)
        {
            Success = false;
            foreach (var e in errors ?? Enumerable.Empty<string>())
                AddMessage(e);
        }

        public string InternalFileName { get; set; }
        public bool IsReducedMdb { get; set; }
        public int PitchShiftRange { get; set; }
        public IMidiConvertFullResult ConvertResult { get; set; }

        public IEnumerable<PatchInfo> Instruments { get { return instruments; } }
        public IEnumerable<int> Drums { get { return drums; } }
        public IEnumerable<QCodeMd3FileEntry> Entries { get { return entries; } }

        internal void AddInstrument(PatchInfo info) { instruments.Add(info); }
        internal void AddDrums(IEnumerable<int> numbers) { if (numbers != null) drums.AddRange(numbers); }
        internal void AddEntry(QCodeMd3FileEntry entry) { entries.Add(entry); }

        public override bool OutputExists()
        {
            return !string.IsNullOrEmpty(InternalFileName) && System.IO.File.Exists(InternalFileName);
        }
    }

    /// <summary>
    /// Signal levels of the software QIO: the kernel refreshes one software QIO port per
    /// time-base tick of 2048 system clock cycles (256 us at 8 MHz), so a port is refreshed every
    /// tick * port count. A sync level (0..100 % of a frame of the voice) shorter than one refresh
    /// cannot be shown and is raised to the low threshold; one longer than the frame less a
    /// refresh jumps to 100.
    /// </summary>
    static class QioHelper
    {
        private const double CyclesPerTick = 2048;

        /// <summary>
        /// The refresh period of a software QIO port in seconds.
        /// </summary>
        private static double refreshInSeconds(double clockInMhz, int swPortCount)
        {
            var clock = clockInMhz > 0 ? clockInMhz : 8;
            var ports = swPortCount > 0 ? swPortCount : 1;
            return CyclesPerTick / (clock * 1000000.0) * ports;
        }

        /// <summary>
        /// The share (in %) of one sync frame that a refresh takes; sampleRate / syncRate samples
        /// make a frame.
        /// </summary>
        private static double refreshShare(int sampleRate, int syncRate, double clockInMhz, int swPortCount)
        {
            if (sampleRate <= 0 || syncRate <= 0) return 0;
            var frameInSeconds = syncRate / (double)sampleRate;
            return refreshInSeconds(clockInMhz, swPortCount) / frameInSeconds * 100.0;
        }

        public static int CalcLowThreshold(int sampleRate, int syncRate, double clockInMhz, int swPortCount)
        {
            var level = (int)Math.Ceiling(refreshShare(sampleRate, syncRate, clockInMhz, swPortCount));
            return Math.Max(0, Math.Min(100, level));
        }

        public static int CalcHighThreshold(int sampleRate, int syncRate, double clockInMhz, int swPortCount)
        {
            var level = (int)Math.Ceiling(100.0 - refreshShare(sampleRate, syncRate, clockInMhz, swPortCount));
            return Math.Max(0, Math.Min(100, level));
        }
    }
}
