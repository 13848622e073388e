/*
 * Holds the caller's raw byte array as the decode input shared by every raw-data configure.
 */
namespace Quaneno.Audio.Decode
{
    public abstract class AbstractRawDataDecodingConfigure : IDecodingConfigure
    {
        protected AbstractRawDataDecodingConfigure(byte[] data)
        {
            Data = data;
        }

        public byte[] Data { get; private set; }
    }
}
