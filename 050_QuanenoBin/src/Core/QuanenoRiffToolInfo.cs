/*
 * Holds the chunk that lists supported tool names, together with a version and trailing bytes it
 * does not interpret. Reading seeks to the chunk and takes an Int32 version, an Int32 count and
 * that many length-prefixed UTF-8 strings. It keeps any bytes left before the chunk end as
 * ExtraData and restores the stream position. Serialize writes the same parts in the same order.
 */
using Quaneno.Bin.Utils;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.Bin.Core;
using System.Linq;
using System.Text;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// 工具列表訊息
    /// </summary>
    public class QuanenoRiffToolInfo : ExternalRiffFormatSerializable
    {

        #region Property

        /// <summary>
        /// 支援的工具程式  
        /// </summary>
        public List<string> Tools { get; internal set; } = new List<string>();

        /// <summary>
        /// 額外資料
        /// </summary>
        internal byte[] ExtraData { get; set; } = new byte[] { };

        /// <summary>
        /// 外部訊息修改時，請自行更動此數值
        /// </summary>
        public int ToolInfoVer { get; internal set; } = 0;

        #endregion

        #region ConstructorVariable

        private readonly FormatException ErrorMessageException = new FormatException("not a tools format.");

        #endregion

        #region Override

        internal override ChunkId ChunkId
        {
            get { return ChunkId.Tools_Encrypt; }
        }

        public override long Serialize(RiffFileWriter writer)
        {
            long streamLength = 0;
            streamLength += writer.WriteValue32(ToolInfoVer);
            streamLength += writer.WriteValue32(Tools.Count);
            // Aggregate starts from the running total and adds each tool's count. The reader
            // expects each tool as an Int32 byte length followed by UTF-8 bytes, so WriteString
            // has to keep that layout.
            streamLength = Tools.Aggregate(streamLength, (current, tool) => current + writer.WriteString(tool));
            streamLength += writer.Write(ExtraData, 0, ExtraData.Length);
            return streamLength;
        }

        #endregion

        #region ConstructorFunction

        public QuanenoRiffToolInfo() { }

        internal QuanenoRiffToolInfo(BinaryReader reader, RiffChunk infoChunk) : this()
        {
            try
            {
                long streamPosition = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;
                ToolInfoVer = reader.ReadInt32();
                int count = reader.ReadInt32();
                // A count of zero or less reads no names; names are appended to the initially
                // empty list.
                for (int i = 0; i < count; i++)
                {
                    int len = reader.ReadInt32();
                    // For "ab" the chunk holds the length 2 and two bytes; the length counts
                    // bytes, not characters.
                    Tools.Add(Encoding.UTF8.GetString(reader.ReadBytes(len)));
                }
                // Bytes between the last name and StreamPosition + Length are kept, so Serialize
                // can write them back unchanged.
                if (reader.BaseStream.Position < infoChunk.StreamPosition + infoChunk.Length)
                {
                    ExtraData = reader.ReadBytes((int)((infoChunk.StreamPosition + infoChunk.Length) - reader.BaseStream.Position));
                }
                infoChunk.EndChunk = true;
                reader.BaseStream.Position = streamPosition;
            }
            catch { throw ErrorMessageException; }
        }
        #endregion
    }

}
