/*
 * Adds a V8lxFile's info chunk, then the Bit4 scale as scale 0 and the Bit5 scale as scale 1, each
 * only when its data is non-empty. The path constructor swaps the extension for the source's file
 * type.
 */
using System.IO;
using Quaneno.Audio;
using Quaneno.Util;

namespace Quaneno.Audio.Core
{
    internal class V8lxFileWriter : EncodedAudioSourceWriter
    {
        /// <summary>
        /// Null when the source is not a V8lxFile; TryWrite then throws and Dispose reports the
        /// generic format error.
        /// </summary>
        protected V8lxFile AudioFile => EncodedSource as V8lxFile;

        public V8lxFileWriter(Stream outStream, IEncodedSource encodedSource) : base(outStream, encodedSource)
        {
        }

        public V8lxFileWriter(string path, IEncodedSource encodedSource) 
            : this(new FileStream(Path.ChangeExtension(path, encodedSource.FileType.GetFileTypeExtension()), FileMode.Create), encodedSource)
        {
        }

        protected override void TryWrite()
        {
            WriteInfoChunk(new QuanenoRiffV8lxFileInfo(AudioFile.FileInfo));
            if (AudioFile.GetScale(ScaleType.Bit4).Data.Length != 0)
            {
                WriteScaleChunk(0, new QuanenoRiffScale(AudioFile.GetScale(ScaleType.Bit4)));
            }
            if (AudioFile.GetScale(ScaleType.Bit5).Data.Length != 0)
            {
                WriteScaleChunk(1, new QuanenoRiffScale(AudioFile.GetScale(ScaleType.Bit5)));
            }
        }
    }
}
