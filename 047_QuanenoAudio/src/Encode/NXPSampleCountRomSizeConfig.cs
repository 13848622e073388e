/*
 * Plain holder for a ROM size estimate given as a sample count, sample rate, algorithm and
 * encoding factor; values are stored as given with no range checks.
 */
using Quaneno.Core;
namespace Quaneno.Audio.Encode
{
    public class NXPSampleCountRomSizeConfig : ISampleCountRomSizeConfig
    {
        public NXPSampleCountRomSizeConfig(int sampleCount, VoiceEncodingAlgorithm algorithm, VoiceEncodingFactor factor, int sampleRate)
        {
            this.SampleCount = sampleCount;
            this.Factor = factor;
            this.Algorithm = algorithm;
            this.SampleRate = sampleRate;
        }

        public VoiceEncodingAlgorithm Algorithm { get; private set; }

        public int SampleRate { get; private set; }

        public int SampleCount { get; private set; }

        public VoiceEncodingFactor Factor { get; private set; }
    }
}
