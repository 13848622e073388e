using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Audio.Midi;
using Quaneno.Core;
using Quaneno.MIDIConverter;
using Quaneno.MIDIConverter.Core;
using Quaneno.QFile;

namespace Quaneno.QCode.Wpf
{
    /// <summary>
    /// One melody of a melody database, as the editor lists it: its MIDI file name, how many
    /// channels it uses and its highest melody mark.
    /// </summary>
    public class MelodyItem
    {
        public MelodyItem(string name, int usedChannel, int maxMelodyMark)
        {
            this.Name = name;
            this.UsedChannel = usedChannel;
            this.MaxMelodyMark = maxMelodyMark;
        }

        public string Name { get; }

        public int UsedChannel { get; }

        public int MaxMelodyMark { get; }
    }

    /// <summary>
    /// A melody database file (md2 or qmd) read for the editor: the melodies by label, used for
    /// the comments of the Melody Database section and for the melody marks. The labels are
    /// "m0", "m1" and so on in file order, as the chip compilers number the entries.
    /// </summary>
    public abstract class MelodyDatabase
    {
        protected MelodyDatabase(string filePath)
        {
            this.FilePath = filePath;
        }

        public string FilePath { get; }

        /// <summary>
        /// The melodies by label, in file order.
        /// </summary>
        public IDictionary<string, MelodyItem> MidLabelTable { get; } = new SortedList<string, MelodyItem>(new LabelOrder());

        /// <summary>
        /// The family the database was made for.
        /// </summary>
        public ChipFamily Family { get; protected set; } = ChipFamily.NIL;

        /// <summary>
        /// Every family the database holds options for.
        /// </summary>
        public List<ChipFamily> Families { get; } = new List<ChipFamily>();

        /// <summary>
        /// True when the database can be used by the editor's chip as it is; false when it must
        /// first be converted for that chip.
        /// </summary>
        public bool IsSupportFormat { get; protected set; }

        /// <summary>
        /// The highest melody mark of all melodies; 0 when none has a mark.
        /// </summary>
        public int GetMaxMelodyMark()
        {
            return this.MidLabelTable.Values.Select(o => o.MaxMelodyMark).DefaultIfEmpty(0).Max();
        }

        protected void AddMelody(MelodyItem item)
        {
            this.MidLabelTable.Add("m" + this.MidLabelTable.Count, item);
        }

        /// <summary>
        /// The highest number among the melody markers of a MIDI file; 0 when it has none.
        /// </summary>
        protected static int GetMaxMelodyMark(byte[] midiData, string name)
        {
            if (midiData == null || midiData.Length == 0) return 0;
            var midi = new NormalMidiFile(new MemoryStream(midiData), name);
            var max = 0;
            foreach (var textEvent in midi.MarkerEvents)
            {
                if (InsertMarker.TryParse(textEvent.Text, out var marker)
                    && marker.MarkerType == InsertMarker.Type.Melody
                    && marker.Number > max)
                {
                    max = marker.Number;
                }
            }
            return max;
        }

        /// <summary>
        /// Orders "m2" before "m10".
        /// </summary>
        class LabelOrder : IComparer<string>
        {
            public int Compare(string x, string y)
            {
                if (x.Length != y.Length) return x.Length.CompareTo(y.Length);
                return string.CompareOrdinal(x, y);
            }
        }
    }

    /// <summary>
    /// A qmd (format 2.0 or later) melody database read through the MIDI converter. It is
    /// supported when it holds options for the target family; otherwise it has to be converted
    /// with MIDIConverterManager.ConvertToTargetChipFamily first. A file that is no such database
    /// throws FormatException.
    /// </summary>
    public abstract class QmdMelodyDatabase : MelodyDatabase
    {
        protected QmdMelodyDatabase(string filePath, ChipFamily target) : base(filePath)
        {
            if (!MIDIConverterManager.TryQmdInfoProvider(filePath, out var info) && (info == null || info.Message != null))
            {
                throw new FormatException(info?.Message ?? "not a qmd file format.");
            }
            this.Family = info.MainChipFamily;
            this.Families.AddRange(info.SupportChipFamilyInformation.Keys);
            this.Config = info.GetQmdFileConfig(target);
            this.IsSupportFormat = this.Config != null;
            // Channels are counted with the target's options when the database has them, else
            // with those of the family it was made for.
            var family = this.IsSupportFormat ? target : this.Family;
            foreach (var midi in info.MidiInformation)
            {
                this.AddMelody(new MelodyItem(
                    midi.Name,
                    midi.GetUsedMaxChannel(family),
                    midi.MelodyMarker.Select(o => o.Number).DefaultIfEmpty(0).Max()));
            }
        }

        /// <summary>
        /// The target family's options; null when the database has none for it.
        /// </summary>
        protected IQmdFileConfig Config { get; }
    }

    /// <summary>
    /// Melody database of the NX1 chips.
    /// </summary>
    public class NX1MelodyDatabase : QmdMelodyDatabase
    {
        public NX1MelodyDatabase(string filePath) : base(filePath, ChipFamily.NX1) { }

        NX1QmdConfig NX1Config => this.Config as NX1QmdConfig;

        /// <summary>System clock in Hz.</summary>
        public int HighClock => this.NX1Config?.SystemClock ?? 0;

        public int InitialVolume => this.NX1Config?.InitialVolume ?? 0;

        public int MIDIChannel => this.NX1Config?.MIDIChannel ?? 0;

        /// <summary>Output sample rate in Hz.</summary>
        public int SampleRate => this.NX1Config?.OutputSampleRate ?? 0;

        /// <summary>Push-pull gain index; -1 without options.</summary>
        public int GainIndex => this.NX1Config?.PushPullGainIndex ?? -1;
    }

    /// <summary>
    /// Melody database of the NY6 chips.
    /// </summary>
    public class NY6MelodyDatabase : QmdMelodyDatabase
    {
        public NY6MelodyDatabase(string filePath) : base(filePath, ChipFamily.NY6) { }

        public int InitialVolume => (this.Config as NY6QmdConfig)?.InitialVolume ?? 0;
    }

    /// <summary>
    /// Melody database of the NY7 (VALRATRA) chips.
    /// </summary>
    public class NY7MelodyDatabase : QmdMelodyDatabase
    {
        public NY7MelodyDatabase(string filePath) : base(filePath, ChipFamily.VALRATRA) { }

        public int InitialVolume => (this.Config as NY7QmdConfig)?.InitialVolume ?? 0;

        /// <summary>Push-pull gain index; -1 without options.</summary>
        public int GainIndex => (this.Config as NY7QmdConfig)?.PushPullGainIndex ?? -1;
    }

    /// <summary>
    /// Melody database of the IxbeZo chips.
    /// </summary>
    public class IxbeZoMelodyDatabase : QmdMelodyDatabase
    {
        public IxbeZoMelodyDatabase(string filePath) : base(filePath, ChipFamily.IxbeZo) { }

        public int InitialVolume => (this.Config as IxbeZoQmdConfig)?.InitialVolume ?? 0;
    }

    /// <summary>
    /// Md2 melody database of the NY5 chips (and the other 8-bit chips), read with
    /// Md2FileManager; it is always supported as it is.
    /// </summary>
    public class NY5MelodyDatabase : MelodyDatabase
    {
        public NY5MelodyDatabase(string filePath) : base(filePath)
        {
            var reader = Md2FileManager.Read(filePath);
            this.IsSupportFormat = true;
            this.Family = ChipFamily.NY5;
            this.Families.Add(ChipFamily.NY5);
            foreach (var midi in reader.MidiDatas ?? new List<Md2MidiData>())
            {
                this.AddMelody(new MelodyItem(midi.FileName, midi.OutputChannel, GetMaxMelodyMark(midi.Datas, midi.FileName)));
            }
        }
    }
}
