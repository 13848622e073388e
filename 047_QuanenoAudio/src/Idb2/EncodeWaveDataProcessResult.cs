/*
 * Carries one encoding step's output: the wave format, the 16-bit samples and the resampling
 * details.
 */
using Quaneno.Audio.Wave;
using NAudio.Wave;

namespace Quaneno.Audio.Idb2
{
    internal class EncodeWaveDataProcessResult
    {
        public EncodeWaveDataProcessResult(WaveFormat waveFormat, short[] outShortData, ResampleInfo resampleInfo)
        {
            WaveFormat = waveFormat;
            OutShortData = outShortData;
            ResampleInfo = resampleInfo;
        }

        public WaveFormat WaveFormat { get; private set; }
        /// <summary>
        /// The SR writer reads loop points into this array.
        /// </summary>
        public short[] OutShortData { get; private set; }
        public ResampleInfo ResampleInfo { get; private set; }
    }
}
