/*
 * Read-only view of a decode: success flag, samples, rate and QIOPosition.
 */
namespace Quaneno.Audio.Decode.NX1 {
    public interface IDecodingResult {
        bool Success { get; }
        short[] SampleDatas { get; }
        int SamplesPerSecond { get; }
        int[] QIOPosition { get; }
    }
}
