/*
 * Voice file wrapping an encoded source. Its data is taken from the source once, at construction,
 * while the file type is asked of the source on each call.
 */
namespace Quaneno.Assembly.ResourceConverter.Files
{
    using Quaneno.Audio.Core;
    using Quaneno.Core;

    internal class GeneralAudioFile : IVoiceFile
    {
        private readonly IEncodedSource _source;

        public GeneralAudioFile(string filename, IEncodedSource source)
        {
            this._source = source;
            this.FileName = filename;
            this.Data = this._source.GetData();
        }

        public string FileName { get; private set; }

        public byte[] Data { get; private set; }

        public FileType GetFileType()
        {
            return this._source.FileType;
        }
    }
}
