/*
 * T5X voice file read through AudioManager. A non-encoded source, or one reporting another type,
 * throws FormatException; only the data is kept.
 */
namespace Quaneno.Assembly.ResourceConverter.Files
{
    using System;
    using Quaneno.Audio;
    using Quaneno.Core;

    internal class T5XFile : NY5VoiceFile
    {
        public T5XFile(string fileName)
            : base(fileName)
        {
            var source = AudioManager.Read(fileName, null).AudioSource as Quaneno.Audio.Core.IEncodedSource;

            if (source == null || source.FileType != FileType.T5X)
            {
                throw new FormatException();
            }

            this.Data = source.GetData();
        }

        public override FileType GetFileType()
        {
            return FileType.T5X;
        }
    }
}
