/*
 * M7X voice file read through AudioManager, keeping only the data.
 */
namespace Quaneno.Assembly.ResourceConverter.Files
{
    using System;
    using Quaneno.Audio;
    using Quaneno.Core;

    internal class M7XFile : NY7VoiceFile
    {
        public M7XFile(string fileName)
            : base(fileName)
        {
            var source = AudioManager.Read(fileName, null).AudioSource as Quaneno.Audio.Core.IEncodedSource;

            // Both M5X and M7X sources are accepted, yet GetFileType reports M7X in either case;
            // every other source throws FormatException.
            if (source == null || (source.FileType != FileType.M5X && source.FileType != FileType.M7X))
            {
                throw new FormatException();
            }

            this.Data = source.GetData();
        }

        public override FileType GetFileType()
        {
            return FileType.M7X;
        }
    }
}
