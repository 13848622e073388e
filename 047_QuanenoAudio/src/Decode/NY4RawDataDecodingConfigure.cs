/*
 * Raw NY4 input of bytes and sample rate, given directly or read from a V4xFile's data and file
 * info.
 */
using Quaneno.Audio.Core;

namespace Quaneno.Audio.Decode
{
    public class NY4RawDataDecodingConfigure : AbstractRawDataDecodingConfigure
    {
        public NY4RawDataDecodingConfigure(V4xFile v4XFile) : this(v4XFile.GetData(), v4XFile.FileInfo.SamplesPerSecond)
        {
        }

        public NY4RawDataDecodingConfigure(byte[] data, int samplesPerSecond) : base(data)
        {
            SamplesPerSecond = samplesPerSecond;
        }

        internal int SamplesPerSecond { get; }
    }
}
