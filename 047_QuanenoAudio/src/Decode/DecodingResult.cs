/*
 * Holds decoded samples, either built from an NX1 decoding result or created empty and then filled
 * in through the internal setters.
 */
namespace Quaneno.Audio.Decode
{
    internal class DecodingResult : IDecodingResult
    {
        internal DecodingResult(Quaneno.Audio.Decode.NX1.IDecodingResult result = null, int samplesPerSecond = 0)
        {
            Success = result?.Success ?? false;
            SampleDatas = result?.SampleDatas ?? new short[0];
            // A nonzero samplesPerSecond wins; zero takes the NX1 result's rate, or int.MaxValue
            // when no result is given, as in the parameterless form used on failure, which also
            // has Success false and empty arrays.
            SamplesPerSecond = samplesPerSecond == 0 ? (result?.SamplesPerSecond ?? int.MaxValue) : samplesPerSecond;
            QIOPosition = result?.QIOPosition ?? new int[0];
        }

        public bool Success { get; internal set; }

        public short[] SampleDatas { get; internal set; }

        public int SamplesPerSecond { get; internal set; }

        public int[] QIOPosition { get; internal set; }
    }
}
