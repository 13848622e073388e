/*
 * Reads a T5x encoded file through the shared EncodedSourceReader flow. Only the info chunk is
 * kept; scale chunks are accepted but ignored.
 */
using System.IO;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Audio.Core
{
    internal class T5xFileReader : EncodedSourceReader
    {
        internal T5xFileInfo FileInfo { get; private set; }

        internal T5xFileReader(string filePath) : base(filePath) {}

        internal T5xFileReader(Stream stream, bool releaseStream = true) : base(stream, releaseStream) {}

        /// <summary>
        /// Each access builds a new T5xFile from this reader, reflecting FileInfo at that moment.
        /// </summary>
        internal override IEncodedSource EncodedSource => new T5xFile(this);

        /// <summary>
        /// Empty, so scale chunks leave no trace in this reader.
        /// </summary>
        protected override void GetChunkScale(RiffChunk chunk) {}

        protected override void GetChunkInfo(RiffChunk chunk)
        {
            FileInfo = new QuanenoRiffT5xFileInfo(BinaryReader, chunk).FileInfo;
        }
    } //T5xFileReader
}
