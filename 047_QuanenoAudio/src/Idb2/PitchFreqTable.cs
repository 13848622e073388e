/*
 * Gives equal-tempered frequencies for pitch numbers, anchored on pitch 69 at 440 Hz, with every
 * result rounded to one decimal.
 */
using System;

namespace Quaneno.Audio.Idb2
{
    class PitchFreqTable
    {
        const int MiddlePitch = 69;
        const double MiddlePitchFreq = 440;

        public static double Freq(int pitch)
        {
            // Pitches with remainder 9 are exact octaves of 440; any other pitch scales the
            // remainder-9 pitch in its block of twelve by 2^(1/12) per step, e.g. 60 has rest -9
            // and gives 440 × 2^(-9/12) ≈ 261.6.
            if (PitchOnScale(pitch) == PitchOnScale(MiddlePitch))
            {
                int n = (pitch - MiddlePitch) / NoteCountPerScale;
                return Math.Round(MiddlePitchFreq * Math.Pow(2, n), 1);
            } else
            {
                int rest = PitchOnScale(pitch) - PitchOnScale(MiddlePitch);
                return Math.Round(Freq(pitch - rest) * Math.Pow(CommonRatio, rest), 1);
            }
        }

        static double CommonRatio
        {
            get
            {
                return Math.Pow(2, ((double)1 / NoteCountPerScale));
            }
        }

        static int PitchOnScale(int pitch)
        {
            return pitch % NoteCountPerScale;
        }

        public static int NoteCountPerScale { get { return 12; } }
    }
}
