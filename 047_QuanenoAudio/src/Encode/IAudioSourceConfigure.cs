/*
 * Audio input of a job: a file path, a raw in-memory source, and an IsRawAudioSource flag.
 */
using Quaneno.Audio.Core;

namespace Quaneno.Audio.Encode
{
    public interface IAudioSourceConfigure
    {
        string FilePath { get; }
        IRawAudioSource RawAudioSource { get; }
        bool IsRawAudioSource { get; }
    }
}
