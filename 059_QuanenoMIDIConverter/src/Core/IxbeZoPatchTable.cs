/*
 * Supplies the IxbeZo implementations for the parts of one patch: tail and head wave encoders,
 * envelope table, melodic frequency table and drum frequency table. All but the drum table are
 * bound to the same patch content pair.
 */
using Quaneno.Core;

namespace Quaneno.MIDIConverter.Core;

/// <summary>
/// IxbeZo patch table. Each factory call returns a new table of the matching IxbeZo kind.
/// </summary>
internal class IxbeZoPatchTable : AbstractPatchTable<IxbeZoQMidiConfig>
{
    internal IxbeZoPatchTable(AbstractInstrumentTable<IxbeZoQMidiConfig> instrumentTable, AbstractInstrument<IxbeZoQMidiConfig> owner, PatchTypeContentPair patchContentPair)
        : base(instrumentTable, owner, patchContentPair) { }

    protected override AbstractTailTable<IxbeZoQMidiConfig> GetTailTable(PatchTypeContentPair patchContentPair, IxbeZoQMidiConfig config) => new IxbeZoTailTable(patchContentPair, config);
    protected override AbstractHeadTable<IxbeZoQMidiConfig> GetHeadTable(PatchTypeContentPair patchContentPair, IxbeZoQMidiConfig config) => new IxbeZoHeadTable(patchContentPair, config);
    protected override AbstractEnvTable<IxbeZoQMidiConfig> GetEnvTable(PatchTypeContentPair patchContentPair, IxbeZoQMidiConfig config) => new IxbeZoEnvTable(patchContentPair, config);
    /// <summary>
    /// Unlike the other factories it takes the base AbstractQMidiConfig, which is the config type
    /// IxbeZoFreqTable accepts.
    /// </summary>
    protected override AbstractFreqTable GetFreqTable(PatchTypeContentPair patchContentPair, AbstractQMidiConfig config) => new IxbeZoFreqTable(patchContentPair, config);
    /// <summary>
    /// A property rather than a method, so each read yields a separate drum table with no link to
    /// the patch content pair.
    /// </summary>
    protected override AbstractDrumFreqTable GetDrumFreqTable => new IxbeZoDrumFreqTable();
}
