/*
 * Supplies the NY7 versions of the instrument table's parts: the pitch-table collection, one
 * instrument per patch and an exporter bound to a stream.
 */
using System.IO;
using Quaneno.Audio.Idb2;

namespace Quaneno.MIDIConverter.Core
{
    class NY7InstrumentTable : AbstractInstrumentTable <NY7QMidiConfig>
    {
        internal NY7InstrumentTable(IPatchCollection patches, NY7QMidiConfig config) : base(patches, config)
        {

        }

        /// <summary>
        /// This is an expression-bodied property, so every read creates a new collection.
        /// </summary>
        protected override AbstractFreqTableCollection GetFreqTableCollection => new NY7FreqTableCollection();

        protected override AbstractInstrument<NY7QMidiConfig> GetInstrument(AbstractInstrumentTable<NY7QMidiConfig> instrumentTable, IdbFileV2Patch patch)
        {
            return new NY7Instrument(instrumentTable, patch);
        }

        protected override AbstractInstrumentTableExporter<NY7QMidiConfig> GetInstrumentTableExporter(Stream stream)
        {
            return new NY7InstrumentTableExporter(stream);
        }
    }
}
