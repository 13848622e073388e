/*
 * Serializes an Ad5File into the RIFF layout. The info chunk is written first, then one scale
 * chunk for each table that holds data. An empty table leaves no chunk in the output.
 */
using Quaneno.Core;
using System.IO;
using Quaneno.Util;

namespace Quaneno.Audio.Core
{
    internal class Ad5FileWriter : EncodedAudioSourceWriter
    {
        protected Ad5File AudioFile => EncodedSource as Ad5File;

        public Ad5FileWriter(Stream outStream, IEncodedSource encodedSource) : base(outStream, encodedSource) {}

        /// <summary>
        /// The path's extension is replaced by the one registered for the source's file type, and
        /// FileMode.Create overwrites any existing file at that path.
        /// </summary>
        public Ad5FileWriter(string path, IEncodedSource encodedSource)
            : this(new FileStream(Path.ChangeExtension(path, encodedSource.FileType.GetFileTypeExtension()), FileMode.Create), encodedSource) {}

        protected override void TryWrite()
        {
            WriteInfoChunk(new QuanenoRiffAd5FileInfo(AudioFile.FileInfo));

            // Non_Differential is written as scale 1 and Differential as scale 0. The v5x reader
            // relies on this pairing when it maps scale chunk ids back to ScaleType.
            if (AudioFile.GetScale(ScaleType.Non_Differential).Data.Length != 0)
            {
                WriteScaleChunk(1, new QuanenoRiffScale(AudioFile.GetScale(ScaleType.Non_Differential)));
            }

            if (AudioFile.GetScale(ScaleType.Differential).Data.Length != 0)
            {
                WriteScaleChunk(0, new QuanenoRiffScale(AudioFile.GetScale(ScaleType.Differential)));
            }
        }
    } //Ad5FileWriter

} //namespace
