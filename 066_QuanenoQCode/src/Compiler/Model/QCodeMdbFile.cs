using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.MIDIConverter.Core;

namespace Quaneno.QCode.Compiler.Model
{
    /// <summary>
    /// The melody database file of the melody database section; its entries are the melodies by
    /// label. Md2 and md3 (qmd) files are its two kinds.
    /// </summary>
    internal abstract class QCodeMdbFileBase : IQCodeMdbFile
    {
        protected QCodeMdbFileBase(string fileName)
        {
            this.FileName = fileName;
        }

        /// <summary>
        /// Labels compare without regard to case.
        /// </summary>
        public Dictionary<string, IQCodeMdbFileEntry> Entries { get; } = new Dictionary<string, IQCodeMdbFileEntry>(StringComparer.OrdinalIgnoreCase);

        public string FileName { get; private set; }

        public string InternalFileName { get; set; }

        public ITextLocation Location { get; set; }

        public IQCodeMdbFileEntry this[string key]
        {
            get { return this.TryGetValue(key); }
            set { this.Entries[key] = value; }
        }

        public IQCodeMdbFileEntry TryGetValue(string key)
        {
            IQCodeMdbFileEntry entry;
            return key != null && this.Entries.TryGetValue(key, out entry) ? entry : null;
        }
    }

    /// <summary>
    /// An md2 melody database.
    /// </summary>
    internal class QCodeMd2File : QCodeMdbFileBase
    {
        public QCodeMd2File(string fileName) : base(fileName) { }
    }

    /// <summary>
    /// An md3 (qmd) melody database, which also holds instruments and drums.
    /// </summary>
    internal class QCodeMd3File : QCodeMdbFileBase
    {
        private readonly List<PatchInfo> instruments = new List<PatchInfo>();
        private readonly HashSet<int> drums = new HashSet<int>();

        public QCodeMd3File(string fileName) : base(fileName) { }

        public IEnumerable<PatchInfo> Instruments
        {
            get { return this.instruments; }
        }

        public void AddInstrumentInfo(PatchInfo info)
        {
            this.instruments.Add(info);
        }

        public void AddDrumNumbers(IEnumerable<int> numbers)
        {
            this.drums.UnionWith(numbers);
        }

        public bool HasDrum(int number)
        {
            return this.drums.Contains(number);
        }

        public IEnumerable<int> Drums
        {
            get { return this.drums; }
        }

        /// <summary>
        /// Position of the drum among the drums in ascending order (drums 3 and 5: 5 gives 1); -1
        /// for a number that is no drum of the database.
        /// </summary>
        public int InternalDrumIndex(int number)
        {
            return this.drums.Contains(number) ? this.drums.Count(o => o < number) : -1;
        }

        /// <summary>
        /// The result of converting the database, kept for the building result.
        /// </summary>
        public IMidiConvertFullResult ConvertResult { get; set; }
    }

    /// <summary>
    /// Stands for the melody database when the script has none: no file and no entries.
    /// </summary>
    internal class NullMdbFile : QCodeMdbFileBase
    {
        public NullMdbFile() : base(string.Empty) { }
    }

    /// <summary>
    /// A melody of an md2 database.
    /// </summary>
    internal class QCodeMd2FileEntry : IQCodeMdbFileEntry
    {
        public QCodeMd2FileEntry(string label, string fileName)
        {
            this.Label = label;
            this.FileName = fileName;
        }

        public string Label { get; private set; }

        public string FileName { get; private set; }

        /// <summary>
        /// The converted file built into the ROM.
        /// </summary>
        public string InternalFileName { get; set; }

        public int ChannelNumber { get; set; }

        public int RegisterPlayIndex { get; set; }

        public bool UseAdsr { get; set; }

        public QCodeMd2FileEntry Clone()
        {
            return (QCodeMd2FileEntry)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// A melody of an md3 database.
    /// </summary>
    internal class QCodeMd3FileEntry : IQCodeMdbFileEntry
    {
        public QCodeMd3FileEntry(string label, string fileName)
        {
            this.Label = label;
            this.FileName = fileName;
        }

        public string Label { get; private set; }

        public string FileName { get; private set; }

        public string InternalFileName { get; set; }

        public QCodeMd3FileEntry Clone()
        {
            return (QCodeMd3FileEntry)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// An instrument of an md3 database: its General MIDI number and the range of notes it plays.
    /// </summary>
    internal class PatchInfo
    {
        private int minPitch = int.MinValue;
        private int maxPitch = int.MaxValue;

        /// <summary>
        /// Position of the instrument in the database.
        /// </summary>
        public int Order { get; set; }

        public int GmIndex { get; set; }

        /// <summary>
        /// The lowest note, e.g. "C2"; a text that is no note leaves the range open.
        /// </summary>
        public void SetMinPitch(string pitch)
        {
            int value;
            if (pitch != null && Quaneno.Audio.Idb2.PitchTable.PitchListTable.TryGetValue(pitch.Trim(), out value))
            {
                this.minPitch = value;
            }
        }

        public void SetMaxPitch(string pitch)
        {
            int value;
            if (pitch != null && Quaneno.Audio.Idb2.PitchTable.PitchListTable.TryGetValue(pitch.Trim(), out value))
            {
                this.maxPitch = value;
            }
        }

        /// <summary>
        /// True when the note (semitone 0 to 11 in an octave counted from 1) is in the range; C1 is
        /// MIDI note 24.
        /// </summary>
        public bool Supports(int pitch, int octave)
        {
            var note = 24 + (octave - 1) * 12 + pitch;
            return note >= this.minPitch && note <= this.maxPitch;
        }
    }
}
