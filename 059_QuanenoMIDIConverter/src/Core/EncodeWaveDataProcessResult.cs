/*
 * Read-only holder for one encoding step's output: the wave format, the 16-bit sample data and the
 * resampling details, all set once in the constructor.
 */
using NAudio.Wave;

namespace Quaneno.MIDIConverter.Core
{
    class EncodeWaveDataProcessResult
    {
        public EncodeWaveDataProcessResult(WaveFormat waveFormat, short[] outShortData, ResampleDetailResult resampleInfo)
        {
            WaveFormat = waveFormat;
            OutShortData = outShortData;
            ResampleInfo = resampleInfo;
        }

        internal WaveFormat WaveFormat { get; }
        internal short[] OutShortData { get; }
        internal ResampleDetailResult ResampleInfo { get; }
    }
}
