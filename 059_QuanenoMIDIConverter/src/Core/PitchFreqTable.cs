/*
 * Computes note frequencies in equal temperament around pitch 69 at 440 Hz, rounded to one decimal
 * place.
 */
using System;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// 頻率音階對應表
    /// </summary>
    internal class PitchFreqTable
    {
        private const int MiddlePitch = 69;
        private const double MiddlePitchFreq = 440.0;

        internal static double Freq(int pitch)
        {
            // Pitches in the same pitch class as 69 are whole octaves away; 81 gives 440 × 2 =
            // 880.
            if (PitchOnScale(pitch) == PitchOnScale(MiddlePitch))
            {
                var times = (pitch - MiddlePitch) / NoteCountPerScale;
                return Math.Round(MiddlePitchFreq * Math.Pow(2, times), 1, MidpointRounding.AwayFromZero);
            }

            // Other pitches step from the octave-matched pitch by semitone ratios; 70 gives 440 ×
            // 2^(1/12) ≈ 466.2.
            var shiftTimes = PitchOnScale(pitch) - PitchOnScale(MiddlePitch);
            return Math.Round(Freq(pitch - shiftTimes) * Math.Pow(CommonRatio, shiftTimes), 1, MidpointRounding.AwayFromZero);
        }

        private static double CommonRatio => Math.Pow(2, 1.0 / NoteCountPerScale);
        private static int PitchOnScale(int pitch) => pitch % NoteCountPerScale;
        internal static int NoteCountPerScale => 12;
    }
}
