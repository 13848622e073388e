/*
 * Computes the IxbeZo drum timer counter from a note pitch, the sub-patch's base pitch and its
 * resample rate; it always passes false for pitch bend, so usePitchBend is ignored.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Core;
using Quaneno.MIDIConverter.Utils;

namespace Quaneno.MIDIConverter.Core;

internal class IxbeZoDrumFreqTable : AbstractDrumFreqTable
{
    protected override int CalculateTimeCounterValueOfFreqTable(int pitch, bool usePitchBend, SubPatchDataBase subPatch)
    {
        int resampleRate = Services.GetResampleRate(subPatch, ChipFamily);
        return TimerSourceCalculator.CalculateTimerSource(pitch, subPatch.BasePitch, resampleRate, false, true).TimerSourceInfo;
    }

    protected override ChipFamily ChipFamily { get; } = ChipFamily.IxbeZo;
}
