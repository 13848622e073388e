/*
 * Reads a v7x file through EncodedSourceReader, keeping one scale table and the info parsed from
 * the info chunk. Scale chunks are not told apart by id.
 */
using System.IO;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Audio.Core
{
    internal class V7xFileReader : EncodedSourceReader
    {
        internal Scale Scale { get; private set; }

        internal V7xFileInfo FileInfo { get; private set; }

        internal V7xFileReader(string filePath) : base(filePath) {}

        internal V7xFileReader(Stream stream, bool releaseStream = true) : base(stream, releaseStream) {}

        internal override IEncodedSource EncodedSource => new V7xFile(this);

        protected override void GetChunkScale(RiffChunk chunk)
        {
            // Every scale chunk overwrites Scale, so with several chunks the last one read is
            // kept.
            Scale = new QuanenoRiffScale(BinaryReader, chunk).Scale;
        } //GetChunkScale()

        protected override void GetChunkInfo(RiffChunk chunk)
        {
            // Each info chunk replaces FileInfo, so the last one read is kept.
            FileInfo = new QuanenoRiffV7xFileInfo(BinaryReader, chunk).FileInfo;
        }

    } //V7xFileReader
}
