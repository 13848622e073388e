/*
 * Holds the results of MIDI and SPI conversion. ConvertedMdbInfo collects instrument and drum
 * lists plus a dictionary of file entries, ConvertedSpiInfo is a flat record of flags and sizes,
 * and an extension method finds an entry by key or by file name. The lists grow only through the
 * internal Add methods and are exposed as read-only sequences, while Entries hands out the
 * dictionary itself for callers to fill.
 */
using Quaneno.MIDIConverter.Core;
using Quaneno.QCode.Compiler.Model;
using System.Collections.Generic;
namespace Quaneno.QCode.Compiler.IxbeZo.Infos
{
    class ConvertedMdbInfo : IConvertedMdbInfo
    {
        public bool IsCompactMdb { get; set; }

        public string InternalFileName { get; set; }

        public int PitchShiftRange { get; set; }

        public IEnumerable<PatchInfo> Instruments
        {
            get { return instruments; }
        }

        public IEnumerable<int> Drums
        {
            get { return drums; }
        }

        private List<int> drums = new List<int>();

        private List<PatchInfo> instruments = new List<PatchInfo>();

        private Dictionary<string, IQCodeMdbFileEntry> entries = new Dictionary<string, IQCodeMdbFileEntry>();

        public Dictionary<string, IQCodeMdbFileEntry> Entries
        {
            get { return entries; }
        }

        public IMidiConvertFullResult FullResult { get; set; }

        /// <summary>
        /// Appends in the given order; duplicates are kept.
        /// </summary>
        internal void AddDrums(IEnumerable<int> drums)
        {
            this.drums.AddRange(drums);
        }

        internal void AddInstruments(IEnumerable<PatchInfo> instruments)
        {
            this.instruments.AddRange(instruments);
        }
    }

    class ConvertedSpiInfo : IConvertedSpiInfo
    {
        public bool Success { get; set; }

        public string TargetFileName { get; set; }

        public Quaneno.Core.ChipSeries ChipSeries { get; set; }

        public long MaxSpiFlashSize { get; set; }

        public bool ContainsVIO { get; set; }

        public bool ContainsVoice { get; set; }

        public bool ContainsMIDI { get; set; }

        public int ActionTimebase { get; set; }

        public bool ActionSentenceContainsMultipleSteps { get; set; }

        public bool NotSupportedFormat { get; set; }
    }

    static class ConvertedMdbInfoUtil
    {
        public static IQCodeMdbFileEntry TryGetValue(this IConvertedMdbInfo info,string key)
        {
            // The key is lowercased with the current culture first, so with a case-sensitive
            // dictionary a direct hit needs the lowercase form, e.g. "song.mid" for "Song.MID"; on
            // a miss each entry's FileName is compared ignoring case, the first match in
            // enumeration order wins, and otherwise null is returned.
            var lkey = key.ToLower();
            if (info.Entries.ContainsKey(lkey))
            {
                return info.Entries[lkey];
            }
            foreach (var kv in info.Entries)
            {
                if (string.Equals(kv.Value.FileName, lkey, System.StringComparison.OrdinalIgnoreCase))
                {
                    return kv.Value;
                }
            }
            return null;
        }
    }
}
