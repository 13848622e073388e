/*
 * Binds the generic instrument table to the NX1 target. Each hook the base class calls returns a
 * new NX1 object: a frequency table collection, an NX1Instrument for each patch, and an NX1
 * exporter wrapping the given stream.
 */
using Quaneno.Core;
using Quaneno.Util;
using System.IO;
namespace Quaneno.MIDIConverter.Core
{
    internal class NX1InstrumentTable : AbstractInstrumentTable<NX1QMidiConfig>
    {
        internal NX1InstrumentTable(IPatchCollection patches, NX1QMidiConfig config) :
            base(patches, config)
        {
        }

        protected override AbstractFreqTableCollection GetFreqTableCollection
        {
            // Every read of this property builds a new collection.
            get { return new NX1FreqTableCollection(); }
        }

        protected override AbstractInstrument<NX1QMidiConfig> GetInstrument(AbstractInstrumentTable<NX1QMidiConfig> instrumentTable, Quaneno.Audio.Idb2.IdbFileV2Patch patch)
        {
            return new NX1Instrument(instrumentTable, patch);
        }

        protected override AbstractInstrumentTableExporter<NX1QMidiConfig> GetInstrumentTableExporter(Stream stream)
        {
            return new NX1InstrumentTableExporter(stream);
        }
    }
}
