/*
 * Decides whether a block of short samples counts as quiet: it must last at least MiniLength
 * milliseconds, and every sample's magnitude must stay within a threshold derived from Volume.
 * IsMatch runs the length test first, so short blocks are never scanned. Defaults are Volume
 * -4000, MiniLength 100 and Enabled true, though these methods do not read Enabled.
 */
using System;
using System.Linq;

namespace Quaneno.Audio.Encode
{
    /// <summary>
    /// Trim configure
    /// </summary>
    public class TrimConfigure
    {
        #region Constant

        public const int MAX = 0;
        public const int MINI = -8000;

        #endregion

        #region Field
        #endregion

        #region Constructor

        public TrimConfigure()
        {
            Volume = -4000;
            MiniLength = 100;
            Enabled = true;
        }

        #endregion

        #region Property

        /// <summary>
        ///  Enabled
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// MiniLength
        /// </summary>
        public int MiniLength { get; set; }

        /// <summary>
        /// Volume
        /// </summary>
        public int Volume { get; set; }

        #endregion

        #region Metod

        //
        // 摘要:
        //     Sample Volume to ( Middle,Max ) Range
        public int GetVolumeRange(int bitPerSample)
        {
            // A range of 0 means only exact-zero samples match; this happens for 8-bit or -1
            // widths and for Volume at or below MINI.
            if (bitPerSample == -1 || bitPerSample == 8 || Volume <= MINI)
            {
                return 0;
            }

            int middle = (int)Math.Pow(2, bitPerSample - 1);

            // Volume acts as hundredths of a decibel, since 10^(Volume/2000) is the amplitude gain
            // of Volume/100 dB. With the default -4000 at 16 bits, 0.01 times 32768 floors to 327.
            float mi = Volume / 2000f;

            double result = Math.Pow(10, mi);

            int trimVolumeRange = (int)Math.Floor(Math.Pow(2, (bitPerSample - 1)) * result);

            // A positive Volume gives a gain above 1, so the result is capped at half the full
            // scale, 2^(bits-1).
            if (trimVolumeRange <= middle)
            {
                return trimVolumeRange;
            }

            return middle;
        }

        //
        // 摘要:
        //     Is Match Mini duration
        //
        // 说明:
        //     matchDuration = sampleCount *1000 / sampleRate;
        public bool IsMatchMiniLength(int sampleRate, int sampleCount)
        {
            if (sampleCount <= 0)
            {
                return false;
            }

            // The long cast keeps sampleCount*1000 from overflowing int; for example, 8000 samples
            // at 16000 Hz give 500 ms. A zero sampleRate throws DivideByZeroException.
            long matchDuration = (long)sampleCount * 1000 / sampleRate;

            return matchDuration >= MiniLength;
        }

        //
        // 摘要:
        //     Is match trim configure.
        public bool IsMatch(short[] samples, int sampleRate, int bitPerSample)
        {
            if (IsMatchMiniLength(sampleRate, samples.Length))
            {
                int range = GetVolumeRange(bitPerSample);

                // The int cast lets Math.Abs accept -32768, which has no positive short value.
                return samples.All((sample) => { return Math.Abs((int)sample) <= range; });
            }

            return false;
        }

        #endregion
    }
}
