/*
 * Result of one decode: success flag, 16-bit samples, rate and QIO positions.
 */
namespace Quaneno.Audio.Decode
{
    public interface IDecodingResult
    {
        bool Success { get; }
        short[] SampleDatas { get; }
        int SamplesPerSecond { get; }
        int[] QIOPosition { get; }
    }
}
