using Quaneno.Core;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// MPEG audio file (.mp3), decoded to 16-bit samples when read.
    /// </summary>
    public class Mp3File : AbstractRawAudioSource
    {
        public override FileType FileType => FileType.MP3;

        protected override void Dispose(AbstractRawAudioSource audioSource)
        {
        }
    }
}
