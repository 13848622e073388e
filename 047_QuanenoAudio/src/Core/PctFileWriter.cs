/*
 * Adds a PctFile's info chunk, then the non-differential scale as scale 1 and the differential
 * scale as scale 0, in that order. The path constructor swaps the extension for the source's file
 * type.
 */
using System.IO;
using Quaneno.Audio;
using Quaneno.Util;

namespace Quaneno.Audio.Core
{
    internal class PctFileWriter : EncodedAudioSourceWriter
    {
        protected PctFile AudioFile => EncodedSource as PctFile;

        public PctFileWriter(Stream outStream, IEncodedSource encodedSource) : base(outStream, encodedSource)
        {
        }

        public PctFileWriter(string path, IEncodedSource encodedSource)
            : this(new FileStream(Path.ChangeExtension(path, encodedSource.FileType.GetFileTypeExtension()), FileMode.Create), encodedSource)
        {
        }

        protected override void TryWrite()
        {
            WriteInfoChunk(new QuanenoRiffPctFileInfo(AudioFile.FileInfo));
            // A scale with empty data writes no chunk at all, so a file may carry zero, one or two
            // scale chunks.
            if (AudioFile.GetScale(ScaleType.Non_Differential).Data.Length > 0)
                WriteScaleChunk(1, new QuanenoRiffScale(AudioFile.GetScale(ScaleType.Non_Differential)));
            if (AudioFile.GetScale(ScaleType.Differential).Data.Length > 0)
                WriteScaleChunk(0, new QuanenoRiffScale(AudioFile.GetScale(ScaleType.Differential)));
        }
    }
}
