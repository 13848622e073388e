/*
 * Holds the result of converting one MIDI source: its drum numbers, instrument patches, file
 * entries keyed by string and the converter's full result. Drums and instruments are added only
 * through the internal Add methods, in call order with duplicates kept. Entries hands out the live
 * dictionary, so callers fill it directly.
 */
using Quaneno.MIDIConverter.Core;
using Quaneno.QCode.Compiler.Model;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY6.Infos
{
    class ConvertedMdbInfo : IConvertedMdbInfo
    {
        public string InternalFileName { get; set; }

        private List<int> drums = new List<int>();
        public IEnumerable<PatchInfo> Instruments
        {
            get { return instruments; }
        }
        public IEnumerable<int> Drums
        {
            get { return drums; }
        }

        private List<PatchInfo> instruments = new List<PatchInfo>();

        private Dictionary<string, IQCodeMdbFileEntry> entries = new Dictionary<string,IQCodeMdbFileEntry>();
        public Dictionary<string, IQCodeMdbFileEntry> Entries
        {
            get { return entries; }
        }

        public IMidiConvertFullResult FullResult { get; set; }

        internal void AddDrums(IEnumerable<int> drums)
        {
            this.drums.AddRange(drums);
        }

        internal void AddInstruments(IEnumerable<PatchInfo> instruments)
        {
            this.instruments.AddRange(instruments);
        }
    }
}
