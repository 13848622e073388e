/*
 * Builds an NX1 patch from NX1 head, tail, envelope and frequency tables and exposes the addresses
 * those tables carry. PcmAddress, UlawAddress and EnvAddress read each table's Address at the
 * moment of access, so they reflect whatever was assigned to those tables before the read. Address
 * and Label belong to the patch itself.
 */
using Quaneno.Audio.Encode;
using Quaneno.Core;

namespace Quaneno.MIDIConverter.Core;

internal class NX1PatchTable : AbstractPatchTable<NX1QMidiConfig>
{
    internal long Address { get; set; }
    internal string Label { get; set; }

    internal uint PcmAddress
    {
        // A null or non-NX1 head table gives 0, and the long Address is narrowed to uint, so it
        // must fit in 32 bits.
        get { return HeadTable is NX1HeadTable headTable ? (uint)headTable.Address : 0; }
    }

    internal uint UlawAddress
    {
        get { return TailTable is NX1TailTable tailTable ? (uint)tailTable.Address : 0; }
    }

    internal uint EnvAddress
    {
        get { return EnvTable is NX1EnvTable envTable ? (uint)envTable.Address : 0; }
    }

    internal NX1PatchTable(AbstractInstrumentTable<NX1QMidiConfig> instrumentTable, AbstractInstrument<NX1QMidiConfig> owner, PatchTypeContentPair patchContentPair)
        : base(instrumentTable, owner, patchContentPair) { }

    protected override AbstractTailTable<NX1QMidiConfig> GetTailTable(PatchTypeContentPair patchContentPair, NX1QMidiConfig config) =>
        new NX1TailTable(patchContentPair, config);
    protected override AbstractHeadTable<NX1QMidiConfig> GetHeadTable(PatchTypeContentPair patchContentPair, NX1QMidiConfig config) =>
        new NX1HeadTable(patchContentPair, config);
    protected override AbstractEnvTable<NX1QMidiConfig> GetEnvTable(PatchTypeContentPair patchContentPair, NX1QMidiConfig config) =>
        new NX1EnvTable(patchContentPair, config);
    protected override AbstractFreqTable GetFreqTable(PatchTypeContentPair patchContentPair, AbstractQMidiConfig config) =>
        new NX1FreqTable(patchContentPair, config);

    protected override AbstractDrumFreqTable GetDrumFreqTable => new NX1DrumFreqTable();
}
