/*
 * Raw NY5 input of bytes and sample rate, given directly or read from a V5xFile's data and file
 * info.
 */
using Quaneno.Audio.Core;

namespace Quaneno.Audio.Decode
{
    public class NY5RawDataDecodingConfigure : AbstractRawDataDecodingConfigure
    {
        public NY5RawDataDecodingConfigure(V5xFile v5XFile) : this(v5XFile.GetData(), v5XFile.FileInfo.SamplesPerSecond)
        {
        }

        public NY5RawDataDecodingConfigure(byte[] data, int samplesPerSecond) : base(data)
        {
            SamplesPerSecond = samplesPerSecond;
        }

        internal int SamplesPerSecond { get; }
    }
}
