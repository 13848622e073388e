/*
 * Computes the entries of a non-percussion pitch table for the VALRATRA chip family.
 */
using Quaneno.Core;
using Quaneno.MIDIConverter.Utils;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// Kind of pitch table for the QuanenoKDB7 chip family; each non-percussion patch gets one.
    /// </summary>
    class NY7FreqTable : AbstractFreqTable
    {
        protected override ChipFamily ChipFamily { get; } = ChipFamily.VALRATRA;

        internal NY7FreqTable(PatchTypeContentPair patchContentPair, AbstractQMidiConfig config) : base(patchContentPair, config)
        {
        }

        /// <summary>
        /// Each entry comes from the target pitch, the sub-patch's base pitch and a resample rate
        /// that Services derives from the sub-patch and this chip family. PhValueCalculator turns
        /// these into the counter value.
        /// </summary>
        protected override int CalculateTimeCounterValueOfFreqTable(int pitch, bool usePitchBend, Audio.Idb2.SubPatchDataBase subPatch)
        {
            var basePitch = subPatch.BasePitch;
            var resampleRate = Services.GetResampleRate(subPatch, ChipFamily);
            return PhValueCalculator.CalculatePhValue(pitch, basePitch, resampleRate, 8, 4000000,
                true);
        }
    }
}
