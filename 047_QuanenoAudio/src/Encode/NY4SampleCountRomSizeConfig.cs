/*
 * Immutable holders of the sample count and encoding factor for NY4, IxbeZo and NY5 data; the NY4
 * variant also carries a frame size, and none of the constructors validate their inputs.
 */
using Quaneno.Core;
namespace Quaneno.Audio.Encode
{
    public class NY4SampleCountRomSizeConfig : ISampleCountRomSizeConfig
    {
        public NY4SampleCountRomSizeConfig(int sampleCount, 
            VoiceEncodingFactor factor,
            NY4VoiceFrameSize frameSize)
        {
            this.SampleCount = sampleCount;
            this.Factor = factor;
            this.FrameSize = frameSize;
        }
        /// <summary>
        /// The private setter is set only by the constructor, so FrameSize stays fixed after
        /// creation.
        /// </summary>
        public NY4VoiceFrameSize FrameSize { get; private set; }
        public int SampleCount { get; }
        public VoiceEncodingFactor Factor { get; }
    }
    public class IxbeZoSampleCountRomSizeConfig : ISampleCountRomSizeConfig
    {
        public IxbeZoSampleCountRomSizeConfig(int sampleCount, VoiceEncodingFactor factor)
        {
            this.SampleCount = sampleCount;
            this.Factor = factor;
        }
        public int SampleCount { get; }
        public VoiceEncodingFactor Factor { get; }
    }
    public class NY5SampleCountRomSizeConfig:ISampleCountRomSizeConfig
    {
        public NY5SampleCountRomSizeConfig(int sampleCount, VoiceEncodingFactor factor)
        {
            this.SampleCount = sampleCount;
            this.Factor = factor;
        }
        public int SampleCount { get; }
        public VoiceEncodingFactor Factor { get; }

    }
}
