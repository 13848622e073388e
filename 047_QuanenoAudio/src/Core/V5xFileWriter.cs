/*
 * Adds a V5xFile's info chunk, then the non-differential scale as scale 1 and the differential
 * scale as scale 0 when each has data. A Qio table chunk follows when HasQio is set and the table
 * is non-empty.
 */
using System.IO;
using Quaneno.Audio;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Audio.Core
{
    internal class V5xFileWriter : EncodedAudioSourceWriter
    {
        /// <summary>
        /// Null when the source is not a V5xFile; TryWrite then throws and Dispose reports the
        /// generic format error.
        /// </summary>
        protected V5xFile AudioFile => EncodedSource as V5xFile;

        public V5xFileWriter(Stream outStream, IEncodedSource encodedSource) : base(outStream, encodedSource)
        {
        }

        public V5xFileWriter(string path, IEncodedSource encodedSource) 
            : this(new FileStream(Path.ChangeExtension(path, encodedSource.FileType.GetFileTypeExtension()), FileMode.Create), encodedSource)
        {
        }

        protected override void TryWrite()
        {
            WriteInfoChunk(new QuanenoRiffV5xFileInfo(AudioFile.FileInfo));
            // Scale 1 is written before scale 0 here, the reverse of index order; an empty scale
            // writes nothing.
            if (AudioFile.GetScale(ScaleType.Non_Differential).Data.Length > 0)
                WriteScaleChunk(1, new QuanenoRiffScale(AudioFile.GetScale(ScaleType.Non_Differential)));
            if (AudioFile.GetScale(ScaleType.Differential).Data.Length > 0)
                WriteScaleChunk(0, new QuanenoRiffScale(AudioFile.GetScale(ScaleType.Differential)));
            if (AudioFile.FileInfo.HasQio && AudioFile.GetQioTable().Length > 0)
                WriteQioTableChunk(new QuanenoRiffBytes(AudioFile.GetQioTable()));
        }
    }
}
