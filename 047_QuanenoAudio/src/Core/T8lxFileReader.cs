/*
 * Reads a T8lx encoded file through the shared EncodedSourceReader flow. Only the info chunk is
 * kept; scale chunks are accepted but ignored.
 */
using System.IO;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Audio.Core
{
    internal class T8lxFileReader : EncodedSourceReader
    {
        internal T8lxFileInfo FileInfo { get; private set; }

        internal T8lxFileReader(string filePath) : base(filePath) {}

        internal T8lxFileReader(Stream stream, bool releaseStream = true) : base(stream, releaseStream) {}

        /// <summary>
        /// Each access builds a new T8lxFile from this reader, so it reflects FileInfo at that
        /// moment.
        /// </summary>
        internal override IEncodedSource EncodedSource => new T8lxFile(this);

        /// <summary>
        /// Empty, so scale chunks leave no trace in this reader.
        /// </summary>
        protected override void GetChunkScale(RiffChunk chunk) {}

        protected override void GetChunkInfo(RiffChunk chunk)
        {
            FileInfo = new QuanenoRiffT8lxFileInfo(BinaryReader, chunk).FileInfo;
        }
    } //T8lxFileReader
}
