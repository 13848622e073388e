/*
 * Drum frequency table for the VALRATRA family: the pitch value is computed from the sub patch's
 * base pitch and its VALRATRA resample rate.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Core;

namespace Quaneno.MIDIConverter.Core
{
    #region frequency table

    internal class NY7DrumFreqTable : AbstractDrumFreqTable
    {
        protected override int CalculateTimeCounterValueOfFreqTable(int pitch, bool usePitchBend, SubPatchDataBase subPatch)
        {
            int basePitch = subPatch.BasePitch;
            int resamplingRate = Utils.Services.GetResampleRate(subPatch, ChipFamily);

            // VALRATRA drums use factor 8, clock 4000000 and the final flag on, unlike NY6's 2, 2000000
            // and off.
            return PhValueCalculator.CalculatePhValue(pitch, basePitch, resamplingRate, 8, 4000000, true);
        }

        /// <summary>
        /// ChipFamily also selects the resample rate read above.
        /// </summary>
        protected override ChipFamily ChipFamily { get; } = ChipFamily.VALRATRA;
    }
    #endregion
}
