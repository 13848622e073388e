/*
 * Inputs for encoder checks: a file-support check, a ROM-size query for a file with factor and
 * split, and a ROM-size query from a sample count that has no audio source.
 */
using Quaneno.Core;

namespace Quaneno.Audio.Encode
{
    public interface IFileConfig : IAudioSourceConfigure
    {
        bool IsReadFormat { get; }
    }

    public interface IFileRomSizeConfig : IAudioSourceConfigure
    {
        VoiceEncodingFactor Factor { get; }
        bool Split { get; }
        bool IsReadFormat { get; }
    }

    public interface ISampleCountRomSizeConfig
    {
        int SampleCount { get; }
        VoiceEncodingFactor Factor { get; }
    }
}
