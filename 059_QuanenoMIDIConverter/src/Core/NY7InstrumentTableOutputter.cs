/*
 * Supplies the NY7 instrument table that the base outputter builds from the used patches and the
 * config.
 */
using Quaneno.Audio.Idb2;

namespace Quaneno.MIDIConverter.Core
{
    class NY7InstrumentTableOutputter : AbstractInstrumentTableOutputter<NY7QMidiConfig>
    {
        internal NY7InstrumentTableOutputter(IPatchCollection usedPatches, IConvertedMidiInfo midiInfo, NY7QMidiConfig config) : base(usedPatches, midiInfo, config)
        {
            
        }

        protected override AbstractInstrumentTable<NY7QMidiConfig> GetInstrumentTable(IPatchCollection patches, NY7QMidiConfig config)
        {
            return new NY7InstrumentTable(patches, config);
        }
    }
}
