using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// V6x reader. Its tables are keyed by bit width, not by differential type.
    /// </summary>
    internal class V6xFileReader : EncodedSourceReader
    {
        internal Dictionary<ScaleType, Scale> Scales{ get; private set; }

        internal V6xFileInfo FileInfo { get; private set; }

        internal V6xFileReader(string filePath) : base(filePath) {}

        internal V6xFileReader(Stream stream, bool releaseStream = true) : base(stream, releaseStream) {}

        internal override IEncodedSource EncodedSource => new V6xFile(this);

        protected override void GetChunkScale(RiffChunk chunk)
        {
            Scales = Scales ?? new Dictionary<ScaleType, Scale>();

            // A chunk whose id matches no ChunkId description adds nothing.
            foreach (var scales in Enum.GetValues(typeof(ChunkId)).Cast<ChunkId>()
                                       .Where(scale => scale.GetDescription() == chunk.IdentifierAsString))
            {
                switch (scales)
                {
                    case ChunkId.dtb:
                    case ChunkId.dtb_2:
                        // In this format the dtb chunks hold the Bit5 table. A second dtb-type
                        // chunk makes Add throw.
                        Scales.Add(ScaleType.Bit5, new QuanenoRiffScale(BinaryReader, chunk).Scale);
                        return;

                    case ChunkId.ndtb:
                    case ChunkId.ndtb_2:
                        // The ndtb chunks hold the Bit4 table. A duplicate also makes Add throw.
                        Scales.Add(ScaleType.Bit4, new QuanenoRiffScale(BinaryReader, chunk).Scale);
                        return;

                    default:
                        return;
                } //switch
            } //foreach
        } //GetChunkScale()

        protected override void GetChunkInfo(RiffChunk chunk)
        {
            FileInfo = new QuanenoRiffV6xFileInfo(BinaryReader, chunk).FileInfo;
        }
    } //V6xFileReader
}
