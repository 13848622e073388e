using System;
using System.Speech.AudioFormat;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// Format of a raw audio source: the speech audio format plus the number of samples it holds.
    /// </summary>
    public class AudioSourceFormat : SpeechAudioFormatInfo, ICloneable
    {
        public AudioSourceFormat(EncodingFormat encodingFormat, int samplesPerSecond, int bitsPerSample, int channelCount, int averageBytesPerSecond, int blockAlign, int sampleCount)
            : base(encodingFormat, samplesPerSecond, bitsPerSample, channelCount, averageBytesPerSecond, blockAlign, null)
        {
            this.SampleCount = sampleCount;
        }

        /// <summary>
        /// Same format as the given one with another sample count.
        /// </summary>
        public AudioSourceFormat(AudioSourceFormat format, int sampleCount)
            : this(format.EncodingFormat, format.SamplesPerSecond, format.BitsPerSample, format.ChannelCount, format.AverageBytesPerSecond, format.BlockAlign, sampleCount)
        {
        }

        /// <summary>
        /// Number of samples of the source.
        /// </summary>
        public int SampleCount { get; }

        public AudioSourceFormat Clone()
        {
            return new AudioSourceFormat(this, this.SampleCount);
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }
    }
}
