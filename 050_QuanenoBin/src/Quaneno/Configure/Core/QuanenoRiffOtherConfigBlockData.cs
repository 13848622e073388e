/*
 * Holds a chip-named block of opaque configuration bytes stored in the
 * OtherConfigBlockData_Encrypt chunk. The payload is an Int32 version, an Int32 length with a
 * UTF-8 chip name, and an Int32 length with the data. Any remaining chunk bytes follow and are
 * kept as ExtraData. The public constructor builds a block for writing from a MaskRomId's
 * description, and the internal one parses a chunk.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.IO;
using System.Text;

namespace Quaneno.Configure.Core
{
    /// <summary>
    /// 晶片配置區以外的其他配置區
    /// <br/> A.1.2.2.9 OTP 配置區塊格式
    /// <br/> A.1.2.8.2 其他晶片支援之配置區塊格式
    /// </summary>
    public class QuanenoRiffOtherConfigBlockData : ExternalRiffFormatSerializable
    {
        internal override ChunkId ChunkId => ChunkId.OtherConfigBlockData_Encrypt;
        readonly FormatException ErrorMessageException = new FormatException("not a other config block format.");

        /// <summary>
        /// Built blocks write 3, while parsed blocks keep whatever version the chunk held.
        /// </summary>
        public int OtherConfigBlockDataVer { get; } = 3;
        public byte[] Data { get; set; }
        public string ChipName { get; }
        /// <summary>
        /// 外加資料
        /// </summary>
        internal byte[] ExtraData { get; set; } = new byte[0];

        public QuanenoRiffOtherConfigBlockData(MaskRomId id, byte[] data)
        {
            ChipName = id.GetDescription();
            Data = data;
        }
        internal QuanenoRiffOtherConfigBlockData(BinaryReader reader, RiffChunk infoChunk)
        {
            try
            {
                var posOld = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;

                OtherConfigBlockDataVer = reader.ReadInt32();
                var nameSize = reader.ReadInt32();
                // The reader expects an Int32 byte count before the name, so WriteString in
                // Serialize must produce that same layout.
                ChipName = Encoding.UTF8.GetString(reader.ReadBytes(nameSize));
                var chipDataSize = reader.ReadInt32();
                Data = reader.ReadBytes(chipDataSize);

                if (reader.BaseStream.Position < infoChunk.StreamPosition + infoChunk.Length)
                {
                    // Leftover bytes are kept for Serialize to write back. For example, with a
                    // 40-byte chunk parsed to 32 bytes in, 8 bytes are kept.
                    ExtraData = reader.ReadBytes((int)(infoChunk.StreamPosition + infoChunk.Length - reader.BaseStream.Position));
                }
                infoChunk.EndChunk = true;

                reader.BaseStream.Position = posOld;
            }
            catch
            {
                // Any parse error becomes the shared FormatException.
                throw ErrorMessageException;
            }
        }
        public override long Serialize(RiffFileWriter writer)
        {
            // Data must be set, because a null value throws at data.Length.
            var data = Data;
            return 0
                + writer.WriteValue32(OtherConfigBlockDataVer)
                + writer.WriteString(ChipName)
                + writer.WriteValue32(data.Length)
                + writer.Write(data, 0, data.Length)
                + writer.Write(ExtraData, 0, ExtraData.Length);
        }
    }
}
