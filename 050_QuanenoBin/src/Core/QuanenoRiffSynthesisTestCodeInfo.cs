/*
 * Holds the synthesis test chunk: a version, the final-test flag and any trailing bytes it does
 * not interpret. The reading constructor seeks to the chunk and reads the version and flag. It
 * keeps whatever bytes remain before the chunk end as ExtraData, then restores the caller's stream
 * position. Serialize writes the same three parts in that order, so uninterpreted trailing data
 * survives a read-and-write cycle.
 */
using Quaneno.Bin.Utils;
using Quaneno.Core;
using System;
using System.IO;
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// 合成測試碼訊息
    /// </summary>
    public class QuanenoRiffSynthesisTestCodeInfo : ExternalRiffFormatSerializable
    {
        #region Property

        /// <summary>
        /// 進入最終量產測試模式
        /// <para>yes: 跳過部分初始化程序 並且禁止任何測試工具測試功能</para>
        /// </summary>

        public bool FinalTestMode { get; set; } = false;

        /// <summary>
        /// 額外資料
        /// </summary>
        internal byte[] ExtraData { get; set; } = new byte[] { };

        /// <summary>
        /// 外部訊息修改時，請自行更動此數值
        /// </summary>
        public int SynthesisTestCodeInfoVer { get; internal set; } = 0;

        #endregion

        #region ConstructorVariable

        private readonly FormatException ErrorMessageException = new FormatException("not a text code format.");

        #endregion

        #region Override

        internal override ChunkId ChunkId
        {
            get { return ChunkId.SynthesisTestCodeInfo_Encrypt; }
        }

        public override long Serialize(RiffFileWriter writer)
        {
            long streamLength = 0;
            streamLength += writer.WriteValue32(SynthesisTestCodeInfoVer);
            streamLength += writer.WriteValue8(FinalTestMode);
            streamLength += writer.Write(ExtraData, 0, ExtraData.Length);
            return streamLength;
        }
        #endregion

        #region ConstructorFunction

        public QuanenoRiffSynthesisTestCodeInfo() { }

        /// <summary>
        /// Any read error is rethrown as the single format exception; unlike the settings chunks,
        /// there is no null check afterwards.
        /// </summary>
        internal QuanenoRiffSynthesisTestCodeInfo(BinaryReader reader, RiffChunk infoChunk) : this()
        {
            try
            {
                long streamPosition = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;
                SynthesisTestCodeInfoVer = reader.ReadInt32();
                // Any nonzero byte reads as true.
                FinalTestMode = reader.ReadByte() != 0;
                // The chunk ends at StreamPosition + Length. With Length 9, the version and flag
                // use 5 bytes and the remaining 4 become ExtraData; with Length 5, ExtraData stays
                // empty.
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
