/*
 * Instrument for the NX1 target that also carries an address and a label, and builds its patch
 * tables as NX1PatchTable objects so the base instrument logic gets the NX1 layout.
 */
using Quaneno.Audio;
using Quaneno.Audio.Idb2;
using Quaneno.Core;


namespace Quaneno.MIDIConverter.Core
{
    internal class NX1Instrument : AbstractInstrument<NX1QMidiConfig>
    {
        internal NX1Instrument(AbstractInstrumentTable<NX1QMidiConfig> instrumentTable, IdbFileV2Patch patch)
            : base(instrumentTable, patch)
        {
        }

        /// <summary>
        /// The raw-data formatter writes this into the instrument's timbre index slot; a value of 0
        /// is written as uint.MaxValue.
        /// </summary>
        internal long Address { get; set; }
        internal string Label { get; set; }

        protected override AbstractPatchTable<NX1QMidiConfig> GetPatchTable(AbstractInstrumentTable<NX1QMidiConfig> instrumentTable, AbstractInstrument<NX1QMidiConfig> owner, PatchTypeContentPair patchContentPair)
        {
            return new NX1PatchTable(instrumentTable, owner, patchContentPair);
        }
    }
}
