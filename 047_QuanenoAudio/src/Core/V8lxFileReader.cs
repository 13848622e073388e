/*
 * Reads a v8lx file through EncodedSourceReader. FileInfo comes from the info chunk. Scale chunks
 * are filed into a dictionary by ScaleType, according to which ChunkId their identifier matches.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Audio.Core
{
    internal class V8lxFileReader : EncodedSourceReader
    {
        internal Dictionary<ScaleType, Scale> Scales { get; private set; }

        internal V8lxFileInfo FileInfo { get; private set; }

        internal V8lxFileReader(string filePath) : base(filePath) {}

        internal V8lxFileReader(Stream stream, bool releaseStream = true) : base(stream, releaseStream) {}

        internal override IEncodedSource EncodedSource => new V8lxFile(this);

        protected override void GetChunkInfo(RiffChunk chunk)
        {
            // Each info chunk replaces FileInfo, so the last one read is kept.
            FileInfo = new QuanenoRiffV8lxFileInfo(BinaryReader, chunk).FileInfo;
        }

        protected override void GetChunkScale(RiffChunk chunk)
        {
            // Created before matching, so an unrecognized scale chunk still leaves an empty
            // dictionary rather than null.
            Scales = Scales ?? new Dictionary<ScaleType, Scale>();

            // Candidates are all ChunkId values whose description equals the chunk's identifier.
            // Every branch returns, so only the first match is acted on.
            foreach (var scales in Enum.GetValues(typeof(ChunkId)).Cast<ChunkId>()
                                       .Where(scale => scale.GetDescription() == chunk.IdentifierAsString))
            {
                switch (scales)
                {
                    // The writer stores the Bit4 table as scale 0 and the Bit5 table as scale 1.
                    case ChunkId.Scale1:
                    case ChunkId.Scale1_Encrypt:
                        // A second chunk of the same kind makes Add throw.
                        Scales.Add(ScaleType.Bit5, new QuanenoRiffScale(BinaryReader, chunk).Scale);
                        return;

                    case ChunkId.Scale0:
                    case ChunkId.Scale0_Encrypt:
                        Scales.Add(ScaleType.Bit4, new QuanenoRiffScale(BinaryReader, chunk).Scale);
                        return;

                    // An identifier that matches a ChunkId which is not a scale id is ignored.
                    default:
                        return;
                } //switch
            } //foreach
        }
    } //V8lxFileReader
}
