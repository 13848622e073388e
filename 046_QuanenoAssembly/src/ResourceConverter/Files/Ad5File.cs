/*
 * Ad5 voice file built from an already decoded source, holding its data and two scale tables.
 */
namespace Quaneno.Assembly.ResourceConverter.Files
{
    using System;
    using Quaneno.Audio.Core;
    using Quaneno.Core;

    internal class Ad5File : NY5VoiceFile
    {
        public Ad5File(string fileName, IEncodedSource audioSource)
            : base(fileName)
        {
            var source = audioSource as IEncodedAudioSource;

            // Only an IEncodedAudioSource reporting Ad5 is accepted; null or anything else throws
            // FormatException.
            if (source == null || source.FileType != FileType.Ad5)
            {
                throw new FormatException();
            }

            this.Data = source.GetData();
            // ScaleD takes the Scale5_Decrypt table and ScaleND the Scale4_NoDecrypt one.
            this.ScaleD = new ScaleWrapper(source.GetScale(ScaleType.Scale5_Decrypt));
            this.ScaleND = new ScaleWrapper(source.GetScale(ScaleType.Scale4_NoDecrypt));
        }

        public override FileType GetFileType()
        {
            return FileType.Ad5;
        }
    }
}
