/*
 * The sample rate comes from the caller or, for a V8lxFile, from its file info, and cannot change
 * after construction.
 */
using Quaneno.Audio.Core;

namespace Quaneno.Audio.Decode
{
    /// <summary>
    /// TELTENIX raw configuration: the data bytes and sample rate.
    /// </summary>
    public class TELTENIXRawDataDecodingConfigure : AbstractRawDataDecodingConfigure
    {
        /// <summary>
        /// The file's GetData result becomes Data.
        /// </summary>
        public TELTENIXRawDataDecodingConfigure(V8lxFile v8lXFile) : this(v8lXFile.GetData(), v8lXFile.FileInfo.SamplesPerSecond)
        {
        }

        public TELTENIXRawDataDecodingConfigure(byte[] data, int samplesPerSecond) : base(data)
        {
            SamplesPerSecond = samplesPerSecond;
        }

        internal int SamplesPerSecond { get; }
    }
}
