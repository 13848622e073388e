/*
 * Holds silence-detection settings and decides whether a run of samples counts as silence: it must
 * be long enough, and every sample must lie within a volume threshold.
 */
using System;
using System.Linq;

namespace Quaneno.QSound.Core
{
    class TrimConfigure
    {
        /// <summary>
        /// 最大音量(倍率)
        /// </summary>
        public const int MAX = 0;
        /// <summary>
        /// 最小音量(倍率)
        /// </summary>
        public const int MINI = -8000;

        public bool Enabled { get; set; } = true;
        /// <summary>
        /// ms
        /// </summary>
        public int MiniLength { get; set; } = 100;
        /// <summary>
        /// -80 -> -8000
        /// </summary>
        public int Volume { get; set; } = -4000;

        /// <summary>
        /// Volume is in hundredths of a decibel: -4000 gives 10^(-4000/2000) = 0.01, so 16-bit
        /// audio yields floor(32768 * 0.01) = 327. Returns 0 for 8-bit, for -1 bits, or when Volume
        /// is at or below MINI, and never exceeds full scale.
        /// </summary>
        public int GetVolumeRange(int bitPerSample)
        {
            if (bitPerSample == -1 || bitPerSample == 8 || Volume <= MINI)
                return 0;
            int max = (int)Math.Pow(2, bitPerSample - 1);
            float db = Volume / 2000f;
            double volume = Math.Pow(10, db);
            int value = (int)Math.Floor(Math.Pow(2, bitPerSample - 1) * volume);
            return value <= max ? value : max;
        }

        public bool IsMatchMiniLength(int sampleRate,int sampleCount)
        {
            if (sampleCount <= 0)
                return false;
            // Example: 4410 samples at 44100 Hz is 100 ms. The product is computed as long
            // so that it cannot overflow int.
            return (long)sampleCount * 1000 / sampleRate >= MiniLength;
        }

        /// <summary>
        /// Length is checked first, so short sample arrays are never scanned.
        /// </summary>
        public bool IsMatch(short[] samples,int sampleRate,int bitPerSample)
        {
            if(IsMatchMiniLength(sampleRate,samples.Length))
            {
                int range = GetVolumeRange(bitPerSample);
                return samples.All(sample => Math.Abs((int)sample) <= range);
            }
            return false;
        }
    }
}
