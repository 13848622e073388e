/*
 * Reads an M7x encoded file through the shared EncodedSourceReader flow. Only the info chunk is
 * kept; scale chunks are accepted but ignored.
 */
using System.IO;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Audio.Core
{
    internal class M7xFileReader : EncodedSourceReader
    {
        internal M7xFileInfo FileInfo { get; private set; }

        internal M7xFileReader(string filePath) : base(filePath) {}

        internal M7xFileReader(Stream stream, bool releaseStream = true) : base(stream, releaseStream) {}

        /// <summary>
        /// Each access builds a new M7xFile from this reader, so it reflects whatever FileInfo
        /// holds at that moment.
        /// </summary>
        internal override IEncodedSource EncodedSource => new M7xFile(this);

        /// <summary>
        /// Empty, so scale chunks leave no trace in this reader.
        /// </summary>
        protected override void GetChunkScale(RiffChunk chunk) {}

        protected override void GetChunkInfo(RiffChunk chunk)
        {
            FileInfo = new QuanenoRiffM7xFileInfo(BinaryReader, chunk).FileInfo;
        }
    } //M7xFileReader
}
