/*
 * M5X voice file read through AudioManager. A source that is not encoded, or that reports another
 * type, throws FormatException; only the data is kept, with no scale tables.
 */
namespace Quaneno.Assembly.ResourceConverter.Files
{
    using System;
    using Quaneno.Audio;
    using Quaneno.Core;

    internal class M5XFile : NY5VoiceFile
    {
        public M5XFile(string fileName)
            : base(fileName)
        {
            var source = AudioManager.Read(fileName, null).AudioSource as Quaneno.Audio.Core.IEncodedSource;

            if (source == null || source.FileType != FileType.M5X)
            {
                throw new FormatException();
            }

            this.Data = source.GetData();
        }

        public override FileType GetFileType()
        {
            return FileType.M5X;
        }
    }
}
