/*
 * Holds a reader version limit stored in its own chunk: a record version, a 64-bit limit version
 * and trailing bytes. The public constructor makes an empty record for writing. The internal one
 * reads the record from a chunk, sets EndChunk and restores the reader position. Serialize writes
 * the same three parts in the same order and returns their summed byte count.
 */
using Quaneno.Core;
using System;
using System.IO;

namespace Quaneno.Bin.Core
{
    public class QuanenoRiffBinFileReaderLimitInfo : ExternalRiffFormatSerializable
    {
        public int BinFileReaderLimitInfoVer { get; internal set; }
        public UInt64 LimitVersion { get; set; }

        /// <summary>
        /// Chunk ID under which this record is stored.
        /// </summary>
        internal override ChunkId ChunkId
        {
            get { return ChunkId.BinFileReaderVersionLimit_Encrypt; }
        }

        public override long Serialize(RiffFileWriter writer)
        {
            return 0 +
                writer.WriteValue32(BinFileReaderLimitInfoVer) +
                writer.WriteValue64(LimitVersion) +
                writer.Write(ExtraData, 0, ExtraData.Length);
        }

        /// <summary>
        /// Stays empty for new records, so Serialize writes only the two fixed fields.
        /// </summary>
        internal byte[] ExtraData { get; set; } = new byte[0];

        public QuanenoRiffBinFileReaderLimitInfo() : base()
        {
        }

        private readonly FormatException ErrorMessageException = new FormatException("not a bin file reader limit format.");
        /// <summary>
        /// Chains to the public constructor so the base is set up the same way as for a new record
        /// before any reads.
        /// </summary>
        internal QuanenoRiffBinFileReaderLimitInfo(BinaryReader reader, RiffChunk infoChunk)
            : this()
        {
            try
            {
                var savePosition = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;

                BinFileReaderLimitInfoVer = reader.ReadInt32();
                LimitVersion = reader.ReadUInt64();

                // Bytes left after LimitVersion are kept in ExtraData so Serialize can write them
                // back after the fixed fields.
                if (reader.BaseStream.Position < infoChunk.StreamPosition + infoChunk.Length)
                {
                    ExtraData = reader.ReadBytes((int)(infoChunk.StreamPosition + infoChunk.Length - reader.BaseStream.Position));
                }

                infoChunk.EndChunk = true;
                reader.BaseStream.Position = savePosition;
            }
            catch
            {
                // Only read failures are rejected here; unlike the bin file info readers, no field
                // values are checked after reading.
                throw ErrorMessageException;
            }
        }
    }
}
