/*
 * Turns a pitch into a phase-step value: the pitch's frequency from PitchFreqTable is divided by
 * the base pitch's frequency and scaled by sample rate over the per-channel clock.
 * CalculatePhValueRange scans the pitch range with the same formula to find where the step passes
 * Constants.NY7BestPhValue.
 */
namespace Quaneno.Audio.Idb2
{
    static public class PhValueCalculator
    {
        static public int CalculatePhValue(
            int pitch,
            int basePitch,
            int sampleRate,
            int channelCount,
            int systemClock,
            bool interpolation)
        {
            double Freq = PitchFreqTable.Freq(pitch);
            if (pitch == Constants.NY7MinPitch)
            {
                Freq += 0.003;
            }
            double BaseFreq = PitchFreqTable.Freq(basePitch);
            int div = interpolation ? 16 : 8;
            // Example: sampleRate 16000, systemClock 32768000, channelCount 8 and div 16 give
            // 65536000 / 256000 = 256 at the base pitch, and pitch 81 against base 69 gives 512;
            // div 8 would halve both. Adding 0.5 before the cast rounds to nearest.
            int phValue = (int)(
                sampleRate * 4096 /
                ((double)systemClock / channelCount / div) *
                (Freq / BaseFreq)
                + 0.5);
            return phValue;
        }

        static public int CalculatePhValueRange(
            int basePitch,
            int systemClock,
            int sampleRate,
            int defaultChannel)
        {
            double BaseFreq = PitchFreqTable.Freq(basePitch);

            int phValue;
            int minPitch = 0;
            for (int pitch = Constants.NY7MinPitch; pitch <= Constants.NY7MaxPitch; pitch++)
            {
                double Freq = PitchFreqTable.Freq(pitch);
                if (pitch == Constants.NY7MinPitch)
                {
                    Freq += 0.003;
                }
                phValue = (int)(
                    sampleRate * 4096 /
                    ((double)systemClock / defaultChannel / 16) *
                    (Freq / BaseFreq)
                    + 0.5);

                if (phValue > Constants.NY7BestPhValue)
                {
                    break;
                }
                // Since frequency rises with pitch, this keeps the last pitch whose value is still
                // at or below NY7BestPhValue; the scan stops at the first one above it.
                minPitch = pitch;
            }

            for (int pitch = Constants.NY7MaxPitch; pitch >= Constants.NY7MinPitch; pitch--)
            {
                double Freq = PitchFreqTable.Freq(pitch);
                if (pitch == Constants.NY7MinPitch)
                {
                    Freq += 0.003;
                }
                phValue = (int)(
                    sampleRate * 4096 /
                    ((double)systemClock / 8 / 8) *
                    (Freq / BaseFreq)
                    + 0.5);
                if (phValue < 0)
                {
                    break;
                }
            }

            // If the very first pitch already exceeds the limit, nothing was recorded and
            // basePitch is returned instead.
            if (minPitch == 0)
            {
                minPitch = basePitch;
            }
            return minPitch;
        }
    }
}
