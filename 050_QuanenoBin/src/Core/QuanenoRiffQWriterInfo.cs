/*
 * Holds qWriter settings stored in their own chunk: a record version, a trim offset encoded as one
 * byte, and trailing bytes. The reading constructor seeks to the chunk and reads the version and
 * the trim byte. It keeps any remaining bytes, sets EndChunk and restores the reader position.
 * Serialize writes the same parts in that order. TrimOffsetConverter maps each offset in the table
 * to its stored byte and back.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.IO;
using TrimOffset = Quaneno.Bin.Core.Options.TrimOffset;

namespace Quaneno.Bin.Core
{
    public class QuanenoRiffQWriterInfo : ExternalRiffFormatSerializable
    {
        public int QWriterInfoVer { get; internal set; }
        /// <summary>
        /// Stored as a single byte through TrimOffsetConverter rather than as the enum's own
        /// numeric value.
        /// </summary>
        public TrimOffset TrimOffset { get; set; }

        internal byte[] ExtraData { get; set; } = new byte[0];

        public QuanenoRiffQWriterInfo() : base()
        {
        }

        internal override ChunkId ChunkId
        {
            get { return ChunkId.QWriterInfo_Encrypt; }
        }

        public override long Serialize(RiffFileWriter writer)
        {
            // Returns the summed byte count: four for the version, one for the trim byte, plus the
            // length of ExtraData.
            return 0 +
                writer.WriteValue32(QWriterInfoVer) +
                writer.WriteValue8(TrimOffsetConverter.Convert(TrimOffset)) +
                writer.Write(ExtraData, 0, ExtraData.Length);
        }

        private readonly FormatException ErrorMessageException = new FormatException("not a qWriter format.");
        /// <summary>
        /// Chains to the public constructor so the base is set up the same way as for a new record
        /// before reading.
        /// </summary>
        internal QuanenoRiffQWriterInfo(BinaryReader reader, RiffChunk infoChunk)
            : this()
        {
            try
            {
                var savePosition = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;

                QWriterInfoVer = reader.ReadInt32();
                // An unknown trim byte reads back as NoChange rather than failing the read.
                TrimOffset = TrimOffsetConverter.Convert(reader.ReadByte());

                if (reader.BaseStream.Position < infoChunk.StreamPosition + infoChunk.Length)
                {
                    // Bytes after the trim byte are kept in ExtraData and written back by
                    // Serialize.
                    ExtraData = reader.ReadBytes((int)(infoChunk.StreamPosition + infoChunk.Length - reader.BaseStream.Position));
                }
                infoChunk.EndChunk = true;
                reader.BaseStream.Position = savePosition;
            }
            catch
            {
                // Any read failure, such as a chunk too short for the version and trim byte,
                // surfaces as this format exception.
                throw ErrorMessageException;
            }
        }

        /// <summary>
        /// Positive offsets are stored as their step count, 1 to 20, and negative offsets as 128
        /// plus the step count, 129 to 148, so the high bit marks a negative offset. For example,
        /// Negative35 is seven steps of 5 and is stored as 128 + 7 = 135, while Positive35 is
        /// stored as 7.
        /// </summary>
        internal static class TrimOffsetConverter
        {
            private static readonly Dictionary<TrimOffset, byte> COLLECTION = new Dictionary<TrimOffset, byte>()
            {
                { TrimOffset.Negative100, 148 },
                { TrimOffset.Negative95, 147 },
                { TrimOffset.Negative90, 146 },
                { TrimOffset.Negative85, 145 },
                { TrimOffset.Negative80, 144 },
                { TrimOffset.Negative75, 143 },
                { TrimOffset.Negative70, 142 },
                { TrimOffset.Negative65, 141 },
                { TrimOffset.Negative60, 140 },
                { TrimOffset.Negative55, 139 },
                { TrimOffset.Negative50, 138 },
                { TrimOffset.Negative45, 137 },
                { TrimOffset.Negative40, 136 },
                { TrimOffset.Negative35, 135 },
                { TrimOffset.Negative30, 134 },
                { TrimOffset.Negative25, 133 },
                { TrimOffset.Negative20, 132 },
                { TrimOffset.Negative15, 131 },
                { TrimOffset.Negative10, 130 },
                { TrimOffset.Negative05, 129 },
                { TrimOffset.NoChange, 0 },
                { TrimOffset.Positive05, 1 },
                { TrimOffset.Positive10, 2 },
                { TrimOffset.Positive15, 3 },
                { TrimOffset.Positive20, 4 },
                { TrimOffset.Positive25, 5 },
                { TrimOffset.Positive30, 6 },
                { TrimOffset.Positive35, 7 },
                { TrimOffset.Positive40, 8 },
                { TrimOffset.Positive45, 9 },
                { TrimOffset.Positive50, 10 },
                { TrimOffset.Positive55, 11 },
                { TrimOffset.Positive60, 12 },
                { TrimOffset.Positive65, 13 },
                { TrimOffset.Positive70, 14 },
                { TrimOffset.Positive75, 15 },
                { TrimOffset.Positive80, 16 },
                { TrimOffset.Positive85, 17 },
                { TrimOffset.Positive90, 18 },
                { TrimOffset.Positive95, 19 },
                { TrimOffset.Positive100, 20 },
            };
            /// <summary>
            /// NoChange is the fallback in both directions and is stored as 0.
            /// </summary>
            private static TrimOffset DEFAULT_VALUE { get { return TrimOffset.NoChange; } }

            internal static byte Convert(TrimOffset value)
            {
                // An enum value missing from the table is written as NoChange's byte, 0.
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            }
            internal static TrimOffset Convert(byte value)
            {
                // Reverse lookup by a linear search over the 41 entries: 129 gives Negative05,
                // while 21 or 128 gives NoChange.
                if (COLLECTION.ContainsValue(value))
                {
                    foreach (var keyValue in COLLECTION)
                    {
                        if (keyValue.Value == value)
                        {
                            return keyValue.Key;
                        }
                    }
                }
                return DEFAULT_VALUE;
            }
        }
    }
}
