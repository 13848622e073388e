/*
 * Creates an NY7PatchTable for each patch of an instrument, passing along the instrument table and
 * the owning instrument.
 */
using Quaneno.Audio.Idb2;

namespace Quaneno.MIDIConverter.Core
{
    class NY7Instrument : AbstractInstrument<NY7QMidiConfig>
    {
        internal NY7Instrument(AbstractInstrumentTable<NY7QMidiConfig> instrumentTable, IdbFileV2Patch patch) : base(instrumentTable, patch)
        {
        }

        protected override AbstractPatchTable<NY7QMidiConfig> GetPatchTable(AbstractInstrumentTable<NY7QMidiConfig> instrumentTable, AbstractInstrument<NY7QMidiConfig> owner, PatchTypeContentPair patchContentPair)
        {
            return new NY7PatchTable(instrumentTable, owner, patchContentPair);
        }
    }
}
