/*
 * Computes the frequency of an integer pitch, with 12 pitches per octave and pitch 0x45 fixed at
 * 440.0; results are rounded to one decimal.
 */
using Quaneno.Md2FileConverter;

namespace Quaneno.Md2FileConverter.Outputter
{
    class PitchFreqTable
    {
        private static readonly int middlePitch = 0x45;
        private static readonly double middlePitchFreq = 440.0;

        /// <summary>
        /// common Ratio of the pitch frequency
        /// </summary>
        private static double CommonRatio
        {
            get
            {
                return System.Math.Pow(2, (double)1 / (double)NoteCountPerScale);
            }
        }

        private static int PitchOnScale(int pitch)
        {
            return pitch % NoteCountPerScale;
        }
        /// <summary>
        /// get pitch count per frequency scale
        /// </summary>
        public static int NoteCountPerScale
        {
            get { return 12; }
        }

        /// <summary>
        /// Get Frequency of the PitchIndex
        /// </summary>
        public static double Freq(int pitch)
        {
            // A pitch in the same pitch class as 0x45 (69) scales 440 by whole octaves; for
            // example, pitch 57 gives step -1 and 220.0.
            if (PitchOnScale(pitch) == PitchOnScale(middlePitch))
            {
                int step = (pitch - middlePitch) / NoteCountPerScale;
                return System.Math.Round(middlePitchFreq * System.Math.Pow(2, step), 1);
            }

            // Any other pitch recurses once onto the class-9 pitch in the same block of 12, then
            // scales by 2^(1/12) per step: pitch 60 gives step2 -9, and Freq(69) 440 times about
            // 0.5946 gives 261.6.
            int step2 = PitchOnScale(pitch) - PitchOnScale(middlePitch);
            return System.Math.Round(Freq(pitch - step2) * System.Math.Pow(CommonRatio, step2), 1);
        }
    }
}
