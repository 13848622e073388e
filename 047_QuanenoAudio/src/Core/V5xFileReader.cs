/*
 * Reads a v5x file through the QIO reader. Scale chunks are filed into a dictionary keyed by
 * ScaleType, according to which ChunkId their identifier matches. The info chunk supplies the QIO
 * info that the base class checks for a table.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Audio.Core
{
    internal class V5xFileReader : QioEncodedAudioSourceReader
    {
        internal V5xFileInfo FileInfo => QioFileInfo as V5xFileInfo;

        internal Dictionary<ScaleType, Scale> Scales { get; private set; }

        internal V5xFileReader(string filePath) : base(filePath) {}

        internal V5xFileReader(Stream stream, bool releaseStream = true)
            : base(stream, releaseStream) {}

        internal override IEncodedSource EncodedSource => new V5xFile(this);

        protected override void GetChunkScale(RiffChunk chunk)
        {
            // Created before matching, so Scales exists even when the chunk's identifier matches
            // no scale id.
            Scales = Scales ?? new Dictionary<ScaleType, Scale>();

            // Every ChunkId whose description equals the chunk identifier is a candidate. Each
            // branch returns, so only the first match is handled, and plain and encrypted ids are
            // treated alike.
            foreach (var scales in Enum.GetValues(typeof(ChunkId)).Cast<ChunkId>()
                                       .Where(scale => scale.GetDescription() == chunk.IdentifierAsString))
            {
                switch (scales)
                {
                    // The writer stores the differential table as scale 0 and the non-differential
                    // table as scale 1.
                    case ChunkId.Scale0:
                    case ChunkId.Scale0_Encrypt:
                        // A second chunk of the same kind makes Add throw.
                        Scales.Add(ScaleType.Differential, new QuanenoRiffScale(BinaryReader, chunk).Scale);
                        return;
                    case ChunkId.Scale1:
                    case ChunkId.Scale1_Encrypt:
                        Scales.Add(ScaleType.Non_Differential, new QuanenoRiffScale(BinaryReader, chunk).Scale);
                        return;
                    // An identifier that matches a ChunkId which is not a scale id is ignored.
                    default:
                        return;
                } //switch
            } //foreach
        } //GetChunkScale()

        protected override void GetChunkInfo(RiffChunk chunk)
        {
            // Stored as QioFileInfo, which FileInfo exposes and the base Init reads for HasQio.
            QioFileInfo = new QuanenoRiffV5xFileInfo(BinaryReader, chunk).FileInfo;
        } //GetChunkInfo()
    } //V5xFileReader
}
