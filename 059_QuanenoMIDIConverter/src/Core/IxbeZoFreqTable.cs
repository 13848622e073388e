/*
 * Fills the IxbeZo melodic frequency table: each pitch's timer counter comes from
 * TimerSourceCalculator, using the sub-patch's base pitch, its chip-specific resample rate and the
 * caller's pitch-bend flag, and only TimerSourceInfo is returned.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Core;
using Quaneno.MIDIConverter.Utils;

namespace Quaneno.MIDIConverter.Core;

internal class IxbeZoFreqTable : AbstractFreqTable
{
    protected override ChipFamily ChipFamily { get; } = ChipFamily.IxbeZo;

    public IxbeZoFreqTable(PatchTypeContentPair patchContentPair, AbstractQMidiConfig config) : base(patchContentPair, config) { }

    protected override int CalculateTimeCounterValueOfFreqTable(int pitch, bool usePitchBend, SubPatchDataBase subPatch)
    {
        int resampleRate = Services.GetResampleRate(subPatch, ChipFamily);
        return TimerSourceCalculator.CalculateTimerSource(pitch, subPatch.BasePitch, resampleRate, usePitchBend, true).TimerSourceInfo;
    }
}
