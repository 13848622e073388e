/*
 * Voice file holding a whole file's bytes as read, with no scales and a file type of Unknown.
 */
namespace Quaneno.Assembly.ResourceConverter.Files
{
    using System.IO;
    using Quaneno.Core;

    internal class RawDataFile : IVoiceFile
    {
        public RawDataFile(string filename)
        {
            this.FileName = filename;
            this.Data = File.ReadAllBytes(filename);
        }

        public string FileName { get; private set; }

        public byte[] Data { get; private set; }

        public FileType GetFileType()
        {
            return FileType.Unknown;
        }
    }
}
