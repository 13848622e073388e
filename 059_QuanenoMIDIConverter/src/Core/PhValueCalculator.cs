using Quaneno.Core;
using Quaneno.MIDIConverter.Utils;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// Calculator for Phase Value (pitch) conversion.
    /// </summary>
    internal static class PhValueCalculator
    {
        /// <summary>
        /// Calculates the Phase Value for the given pitch and parameters.
        /// </summary>
        /// <param name="pitch">Target pitch</param>
        /// <param name="basePitch">Base pitch</param>
        /// <param name="sampleRate">Sample rate in Hz</param>
        /// <param name="channelCount">Number of channels</param>
        /// <param name="systemClock">System clock in Hz</param>
        /// <param name="interpolation">Whether interpolation is enabled</param>
        /// <returns>Phase Value as an integer</returns>
        internal static int CalculatePhValue(int pitch, int basePitch, int sampleRate, int channelCount, int systemClock, bool interpolation)
        {
            var sampleRateConvert = Services.SampleRateConvert(pitch, basePitch, sampleRate);
            var pitchStepInterpolation = interpolation ? 16 : 8;
            // Adding 0.5 before the int cast rounds positive values to the nearest integer;
            // interpolation doubles the pitch step divisor from 8 to 16, which doubles the result.
            var phValue = sampleRateConvert * 4096 / ((double)systemClock / channelCount / pitchStepInterpolation) + 0.5;
            return (int)phValue;
        }

        /// <summary>
        /// Calculates the highest pitch whose Phase Value stays within range.
        /// </summary>
        /// <param name="basePitch">Base pitch</param>
        /// <param name="systemClock">System clock in Hz</param>
        /// <param name="sampleRate">Sample rate in Hz</param>
        /// <param name="defaultChannel">Default channel count</param>
        /// <returns>Maximum valid pitch value</returns>
        internal static int CalculatePhValueRange(int basePitch, int systemClock, int sampleRate, int defaultChannel)
        {
            var maxPitch = 0;
            // Scans MIDI pitches 24 to 119 upward and stops at the first whose value exceeds 4096,
            // always using the 16-step divisor.
            for (int pitch = 24; pitch <= 119; pitch++)
            {
                var convert = Services.SampleRateConvert(pitch, basePitch, sampleRate);
                var value = convert * 4096 / ((double)systemClock / defaultChannel / 16) + 0.5;
                if ((int)value > 4096) { break; }

                maxPitch = pitch;
            }

            // This loop computes values but changes nothing, so it does not affect the result.
            for (int pitch = 119; pitch >= 24; pitch--)
            {
                var convert = Services.SampleRateConvert(pitch, basePitch, sampleRate);
                var value = convert * 4096 / ((double)systemClock / 8 / 8) + 0.5;
                if ((int)value < 0) { break; }
            }

            // If even pitch 24 exceeds the limit, the base pitch is returned instead of 0.
            if (maxPitch == 0) { maxPitch = basePitch; }

            return maxPitch;
        }
    }
}
