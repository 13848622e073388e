/*
 * Base contract for any audio input: its path and FileType.
 */
using Quaneno.Core;

namespace Quaneno.Audio.Core
{
    public interface IAudioSource
    {
        string FilePath { get; }
        FileType FileType { get; }
    }
}
