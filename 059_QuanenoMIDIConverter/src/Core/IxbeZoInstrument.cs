/*
 * Binds IxbeZo instruments to IxbeZo patch tables: GetPatchTable returns a new IxbeZoPatchTable
 * for the given instrument table, owning instrument and patch content pair.
 */
using Quaneno.Audio.Idb2;

namespace Quaneno.MIDIConverter.Core;

internal class IxbeZoInstrument : AbstractInstrument<IxbeZoQMidiConfig>
{
    internal IxbeZoInstrument(AbstractInstrumentTable<IxbeZoQMidiConfig> instrumentTable, IdbFileV2Patch patch) : base(instrumentTable, patch) { }

    protected override AbstractPatchTable<IxbeZoQMidiConfig> GetPatchTable(AbstractInstrumentTable<IxbeZoQMidiConfig> instrumentTable, AbstractInstrument<IxbeZoQMidiConfig> owner, PatchTypeContentPair patchContentPair) =>
        new IxbeZoPatchTable(instrumentTable, owner, patchContentPair);
}
