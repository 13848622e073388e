/*
 * En7 voice file that reads the path through AudioManager and keeps only the encoded data.
 */
namespace Quaneno.Assembly.ResourceConverter.Files
{
    using System;
    using Quaneno.Audio;
    using Quaneno.Audio.Core;
    using Quaneno.Core;

    internal class En7File : NY7VoiceFile
    {
        public En7File(string fileName)
            : base(fileName)
        {
            var source = AudioManager.Read(fileName, null).AudioSource as IEncodedAudioSource;

            // Unlike the other readers, the source's file type is not checked; only a result that
            // is not an IEncodedAudioSource throws FormatException.
            if (source == null)
            {
                throw new FormatException();
            }

            Data = source.GetData();
        }

        public override FileType GetFileType()
        {
            return FileType.En7;
        }
    }
}
