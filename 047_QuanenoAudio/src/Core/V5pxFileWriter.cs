/*
 * Adds a V5pxFile's info chunk, always a default scale chunk as scale 0, then a Qio table chunk
 * when HasQio is set and the table is non-empty.
 */
using System.IO;
using Quaneno.Audio;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Audio.Core
{
    internal class V5pxFileWriter : EncodedAudioSourceWriter
    {
        /// <summary>
        /// Virtual so V5pwFileWriter can view the source as its own type. A non-matching source
        /// gives null, and TryWrite then throws into the generic format error.
        /// </summary>
        protected virtual V5pxFile AudioFile => EncodedSource as V5pxFile;

        public V5pxFileWriter(Stream outStream, IEncodedSource encodedSource) : base(outStream, encodedSource)
        {
        }

        public V5pxFileWriter(string path, IEncodedSource encodedSource) 
            : this(new FileStream(Path.ChangeExtension(path, encodedSource.FileType.GetFileTypeExtension()), FileMode.Create), encodedSource)
        {
        }

        protected override void TryWrite()
        {
            WriteInfoChunk(new QuanenoRiffV5pxFileInfo(AudioFile.FileInfo));
            WriteScaleChunk(0, new QuanenoRiffScale(AudioFile.GetScale(ScaleType.Default)));
            if (AudioFile.FileInfo.HasQio && AudioFile.GetQioTable().Length > 0)
                WriteQioTableChunk(new QuanenoRiffBytes(AudioFile.GetQioTable()));
        }
    }
}
