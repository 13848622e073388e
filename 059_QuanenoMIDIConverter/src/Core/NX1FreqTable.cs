/*
 * Provides the NX1 melodic and drum frequency tables. Both return -1 as the timer counter for
 * every pitch, pitch-bend flag and sub-patch, so the result never depends on the input.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Core;

namespace Quaneno.MIDIConverter.Core;

internal class NX1FreqTable : AbstractFreqTable
{
    protected override ChipFamily ChipFamily { get; } = ChipFamily.NX1;
    public NX1FreqTable(PatchTypeContentPair patchContentPair, AbstractQMidiConfig config) : base(patchContentPair, config) { }

    protected override int CalculateTimeCounterValueOfFreqTable(int pitch, bool usePitchBend, SubPatchDataBase subPatch) =>  -1;
}

internal class NX1DrumFreqTable : AbstractDrumFreqTable
{
    protected override int CalculateTimeCounterValueOfFreqTable(int pitch, bool usePitchBend, SubPatchDataBase subPatch) => -1;
    protected override ChipFamily ChipFamily { get; } = ChipFamily.NX1;
}
