/*
 * Adds a VnxFile's info chunk and, when HasQio is set and the table has bytes, a Qio table chunk;
 * no scale chunk is written.
 */
using System.IO;
using Quaneno.Audio;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Audio.Core
{
    internal class VnxFileWriter : EncodedAudioSourceWriter
    {
        /// <summary>
        /// Null when the source is not a VnxFile; TryWrite then throws and Dispose reports the
        /// generic format error.
        /// </summary>
        protected VnxFile AudioFile => EncodedSource as VnxFile;

        public VnxFileWriter(Stream outStream, IEncodedSource encodedSource) : base(outStream, encodedSource)
        {
        }

        public VnxFileWriter(string path, IEncodedSource encodedSource) 
            : this(new FileStream(Path.ChangeExtension(path, encodedSource.FileType.GetFileTypeExtension()), FileMode.Create), encodedSource)
        {
        }

        protected override void TryWrite()
        {
            WriteInfoChunk(new QuanenoRiffVnxFileInfo(AudioFile.FileInfo));
            if (AudioFile.FileInfo.HasQio && AudioFile.GetQioTable().Length > 0) 
                WriteQioTableChunk(new QuanenoRiffBytes(AudioFile.GetQioTable()));
        }
    }
}
