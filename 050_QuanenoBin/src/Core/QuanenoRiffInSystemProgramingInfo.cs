/*
 * Holds in-system programming settings stored in their own chunk: a record version, a reserved
 * length and an option feature address, each a 32-bit int. The reading constructor seeks to the
 * chunk and reads the three ints. It keeps any leftover bytes in ExtraData, sets EndChunk and
 * restores the reader position. Serialize writes the three ints in the same order.
 */
using Quaneno.Core;
using System;
using System.IO;

namespace Quaneno.Bin.Core
{
    public class QuanenoRiffInSystemProgramingInfo : ExternalRiffFormatSerializable
    {
        public int InSystemProgramingInfoVer { get; internal set; }
        public int InSystemProgramingReservedLength { get; set; }
        public int InSystemProgramingOptionFeatureAddress { get; set; }

        internal byte[] ExtraData { get; set; } = new byte[0];

        public QuanenoRiffInSystemProgramingInfo() : base()
        {
        }

        internal override ChunkId ChunkId
        {
            get { return ChunkId.InSystemProgramingInfo_Encrypt; }
        }

        /// <summary>
        /// Returns the summed byte count of the three 32-bit writes, 12 bytes if the writer reports
        /// 4 per int.
        /// </summary>
        public override long Serialize(RiffFileWriter writer)
        {
            return 0 +
                writer.WriteValue32(InSystemProgramingInfoVer) +
                writer.WriteValue32(InSystemProgramingReservedLength) +
                writer.WriteValue32(InSystemProgramingOptionFeatureAddress);
        }

        private readonly FormatException ErrorMessageException = new FormatException("not a in system programing format.");
        /// <summary>
        /// Chains to the public constructor so the base is set up the same way as for a new record
        /// before reading.
        /// </summary>
        internal QuanenoRiffInSystemProgramingInfo(BinaryReader reader, RiffChunk infoChunk)
            : this()
        {
            try
            {
                var savePosition = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;

                InSystemProgramingInfoVer = reader.ReadInt32();
                InSystemProgramingReservedLength = reader.ReadInt32();
                InSystemProgramingOptionFeatureAddress = reader.ReadInt32();

                // Bytes past the third int are kept in ExtraData.
                if (reader.BaseStream.Position < infoChunk.StreamPosition + infoChunk.Length)
                {
                    ExtraData = reader.ReadBytes((int)(infoChunk.StreamPosition + infoChunk.Length - reader.BaseStream.Position));
                }
                infoChunk.EndChunk = true;
                reader.BaseStream.Position = savePosition;
            }
            catch
            {
                // Any read failure, such as a chunk shorter than 12 bytes, surfaces as this format
                // exception.
                throw ErrorMessageException;
            }
        }
    }
}
