/*
 * Adds a V7xFile's info chunk and the default scale as scale 0, with no emptiness check on the
 * scale. The path constructor swaps the extension for the source's file type.
 */
using System.IO;
using Quaneno.Audio;
using Quaneno.Util;

namespace Quaneno.Audio.Core
{
    internal class V7xFileWriter : EncodedAudioSourceWriter
    {
        /// <summary>
        /// Null when the source is not a V7xFile; TryWrite then throws and Dispose reports the
        /// generic format error.
        /// </summary>
        protected V7xFile AudioFile => EncodedSource as V7xFile;

        public V7xFileWriter(Stream outStream, IEncodedSource encodedSource) : base(outStream, encodedSource)
        {
        }

        public V7xFileWriter(string path, IEncodedSource encodedSource) 
            : this(new FileStream(Path.ChangeExtension(path, encodedSource.FileType.GetFileTypeExtension()), FileMode.Create), encodedSource)
        {
        }


        protected override void TryWrite()
        {
            WriteInfoChunk(new QuanenoRiffV7xFileInfo(AudioFile.FileInfo));
            WriteScaleChunk(0, new QuanenoRiffScale(AudioFile.GetScale(ScaleType.Default)));
        }
    }
}
