/*
 * Adds QIO data to encoded sources: a source that returns a QIO table as bytes, file info on
 * software QIO channels and mark indexes, and a reader that takes RIFF chunks.
 */
using Quaneno.Core;

namespace Quaneno.Audio.Core
{
    public interface IQioEncodedAudioSource : IEncodedAudioSource
    {
        byte[] GetQioTable();
    }

    public interface IQioEncodedAudioSourceInfo : IFileInfo
    {
        int SoftwareQioChannelCount { get; }
        System.Collections.Generic.List<int> SoftwareQioUsedChannel { get; set; }
        bool HasQio { get; set; }
        System.Collections.Generic.List<int> MarkIndex { get; }
    }

    interface IQioEncodedAudioSourceReader
    {
        void GetChunkQioTable(RiffChunk chunk);
        byte[] QioTable { get; }
    }
}
