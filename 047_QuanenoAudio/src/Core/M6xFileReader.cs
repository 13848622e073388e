/*
 * Reads an M6x encoded file through the shared EncodedSourceReader flow. Only the info chunk is
 * kept; scale chunks are accepted but ignored.
 */
using System.IO;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Audio.Core
{
    internal class M6xFileReader : EncodedSourceReader
    {
        internal M6xFileInfo FileInfo{ get; private set; }

        internal M6xFileReader(string filePath) : base(filePath) {}

        internal M6xFileReader(Stream stream, bool releaseStream = true) : base(stream, releaseStream) {}

        /// <summary>
        /// Each access builds a new M6xFile from this reader, so it should be read after chunk
        /// parsing has set FileInfo.
        /// </summary>
        internal override IEncodedSource EncodedSource => new M6xFile(this);

        /// <summary>
        /// Empty, so any scale chunk handed in is skipped and no table is stored.
        /// </summary>
        protected override void GetChunkScale(RiffChunk chunk) {}

        protected override void GetChunkInfo(RiffChunk chunk)
        {
            FileInfo = new QuanenoRiffM6xFileInfo(BinaryReader, chunk).FileInfo;
        }
    } //M6xFileReader
}
