/*
 * Wraps an encoded audio source to decode, given directly or read from a file path.
 */
using Quaneno.Audio.Core;

namespace Quaneno.Audio.Decode
{
    public class DecodingConfigure : IDecodingConfigure
    {
        public DecodingConfigure(IEncodedSource source)
        {
            Source = source;
        }

        public DecodingConfigure(string filePath) : this(AudioManager.Read(filePath).AudioSource as IEncodedSource)
        {
            // The file's AudioSource is cast with as, so a source that is not an IEncodedSource
            // leaves Source null and ends here.
            if (Source == null) throw new System.Exception("set file path not support this function.");
        }

        public IEncodedSource Source { get; }
    }
}
