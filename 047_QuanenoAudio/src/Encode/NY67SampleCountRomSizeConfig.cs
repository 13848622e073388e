/*
 * Immutable inputs for a ROM size calculation from a sample count and an encoding factor, in two
 * variants that differ only in whether a header flag is carried.
 */
using Quaneno.Core;

namespace Quaneno.Audio.Encode
{
    public class NY6SampleCountRomSizeConfig : ISampleCountRomSizeConfig
    {
        /// <summary>
        /// hasHeader defaults to true, so callers that leave it out get HasHeader set.
        /// </summary>
        public NY6SampleCountRomSizeConfig(int sampleCount, VoiceEncodingFactor factor, bool hasHeader = true)
        {
            SampleCount = sampleCount;
            Factor = factor;
            HasHeader = hasHeader;
        }

        public int SampleCount { get; }
        public VoiceEncodingFactor Factor { get; }
        public bool HasHeader { get; }
    }

    /// <summary>
    /// VALRATRA counterpart of the sample-count ROM size input; it carries no header flag.
    /// </summary>
    public class NY7SampleCountRomSizeConfig : ISampleCountRomSizeConfig
    {
        public NY7SampleCountRomSizeConfig(int sampleCount, VoiceEncodingFactor factor)
        {
            SampleCount = sampleCount;
            Factor = factor;
        }

        public int SampleCount { get; }
        public VoiceEncodingFactor Factor { get; }
    }
}
