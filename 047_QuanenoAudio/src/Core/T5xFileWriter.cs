/*
 * Adds a T5xFile's info chunk to the shared chunk sequence. The path constructor replaces the
 * path's extension with the one for the source's file type.
 */
using System.IO;
using Quaneno.Audio;
using Quaneno.Util;

namespace Quaneno.Audio.Core
{
    internal class T5xFileWriter : EncodedAudioSourceWriter
    {
        /// <summary>
        /// Null when the source is not a T5xFile; TryWrite then throws and Dispose reports the
        /// generic format error.
        /// </summary>
        protected T5xFile AudioFile => EncodedSource as T5xFile;

        public T5xFileWriter(Stream outStream, IEncodedSource encodedSource) : base(outStream, encodedSource)
        {
        }

        public T5xFileWriter(string path, IEncodedSource encodedSource) : this(new FileStream(Path.ChangeExtension(path, encodedSource.FileType.GetFileTypeExtension()), FileMode.Create), encodedSource)
        {
        }

        protected override void TryWrite()
        {
            WriteInfoChunk(new QuanenoRiffT5xFileInfo(AudioFile.FileInfo));
        }
    }
}
