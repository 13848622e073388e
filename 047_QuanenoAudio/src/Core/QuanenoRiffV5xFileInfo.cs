/*
 * Reads the V5x info chunk of a RIFF audio file into a V5xFileInfo and writes it back; the layout
 * is shorter than V5px, with no noise-filter or header fields. The reading constructor seeks to
 * the chunk and requires the stored major version to equal FileInfo.Version.Major. It then reads
 * the fixed fields, adds mark indexes, the mark-only flag and mask channels as the minor version
 * reaches 1, 2 and 3, and keeps any remaining chunk bytes as ExtraData. Serialize applies the same
 * minor-version gates, so an object read and written again keeps its layout. One nested converter
 * maps the encoding factor to and from its stored byte.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Quaneno.Core;
using Quaneno.Core.Files;
using Quaneno.Util;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// Riff格式化查看器V5X版本信息
    /// </summary>
    internal class QuanenoRiffV5xFileInfo : IRiffFormatSerializable
    {
        /// <summary>
        /// 转换表示
        /// <para>
        /// 可能具有的值为：
        /// 1：人声编码因子为基础1（超人）
        /// 2：人声编码因子为基础2（高频朦胧）
        /// 3：人声编码因子为基础3（高频优化）
        /// 4：人声编码因子为基础4（高频优化）
        /// 5：人声编码因子为基础5（高频优化）
        /// 6：人声编码因子为基础6（标准语音）
        /// 7：人声编码因子为基础7（中频偏少）
        /// 8：人声编码因子为基础8（中频偏少）
        /// 9：人声编码因子为基础9（中频偏少）
        /// 10：人声编码因子为基础10（中频偏少）
        /// 11：人声编码因子为基础11（中频极少）
        /// 12：人声编码因子为基础12（中频极少）
        /// 13：人声编码因子为基础13（中频极少）
        /// </para>
        /// </summary>
        private static class VoiceEncodingFactorConverter
        {
            /// <summary>
            /// Stored bytes run from 12 for Standard down to 0 for Extra, with no repeats. Example:
            /// V9 is stored as 8, and a stored 8 reads back as V9.
            /// </summary>
            private static readonly Dictionary<VoiceEncodingFactor, byte> COLLECTION = new Dictionary<VoiceEncodingFactor, byte>()
            {
                {VoiceEncodingFactor.Standard,  12},
                {VoiceEncodingFactor.V12,       11},
                {VoiceEncodingFactor.V11,       10},
                {VoiceEncodingFactor.V10,       9},
                {VoiceEncodingFactor.V9,        8},
                {VoiceEncodingFactor.V8,        7},
                {VoiceEncodingFactor.V7,        6},
                {VoiceEncodingFactor.F5,        5},
                {VoiceEncodingFactor.F4,        4},
                {VoiceEncodingFactor.F3,        3},
                {VoiceEncodingFactor.F2,        2},
                {VoiceEncodingFactor.F1,        1},
                {VoiceEncodingFactor.Extra,     0},
            };
            /// <summary>
            /// 将Quaneno.Core.VoiceEncodingFactor转换为支持的类型
            /// <para>
            /// 如果目标格式转换列表没有指定的值类型，则使用默认值6（VoiceEncodingFactor.F5）
            /// </para>
            /// </summary>
            /// <param name="factor">需要转换的值</param>
            /// <returns>可用于保存的转换值</returns>
            public static byte Convert(VoiceEncodingFactor factor)
            {
                // An unlisted factor is written as F5's byte, 5.
                return COLLECTION[COLLECTION.ContainsKey(factor) ? factor : VoiceEncodingFactor.F5];
            }
            /// <summary>
            /// 将支持保存的值类型转换为Quaneno.Core.VoiceEncodingFactor
            /// <para>
            /// 如果目标格式转换列表没有指定的值类型，则使用默认值6（VoiceEncodingFactor.F5）
            /// </para>
            /// </summary>
            /// <param name="value">转换之前的值</param>
            /// <returns>可用于保存的转换值</returns>
            public static VoiceEncodingFactor Convert(byte value)
            {
                foreach (var pair in COLLECTION)
                    if (pair.Value == value)
                        return pair.Key;
                // A byte with no entry, such as 13, reads back as F5.
                return VoiceEncodingFactor.F5;
            }
        }

        /// <summary>
        /// Riff格式化V5X字段错误消息
        /// </summary>
        private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno v5x encoded audioSource audio source format.");
        /// <summary>
        /// V5X格式保存文件信息
        /// </summary>
        public V5xFileInfo FileInfo
        {
            get;
            internal set;
        } = new V5xFileInfo();
        /// <summary>
        /// 初始化Riff格式化查看V5X版本信息
        /// </summary>
        internal QuanenoRiffV5xFileInfo(BinaryReader reader, RiffChunk infoChunk)
        {
            try
            {
                // The saved position is restored only after a successful read. On failure, the
                // stream is left where reading stopped.
                var lastPosition = reader.BaseStream.Position;

                reader.BaseStream.Position = infoChunk.StreamPosition;
                FileInfo.FileFormatVersion.Minor = reader.ReadUInt16();
                FileInfo.FileFormatVersion.Major = reader.ReadUInt16();
                // Only an exact major match continues. A newer major raises NewVersionRequired and
                // an older one UpdateRequired.
                if (FileInfo.FileFormatVersion.Major > FileInfo.Version.Major)
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.NewVersionRequired);
                if (FileInfo.FileFormatVersion.Major < FileInfo.Version.Major)
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.UpdateRequired);
                FileInfo.Factor = QuanenoRiffV5xFileInfo.VoiceEncodingFactorConverter.Convert(reader.ReadByte());
                FileInfo.SamplesPerSecond = reader.ReadInt32();
                // The Qio flag follows the sample rate directly, with no filter or header bytes in
                // between.
                FileInfo.HasQio = reader.ReadByte() != 0;
                int ucount = reader.ReadInt32();
                // The used-channel list is replaced with a fresh one before filling, so it holds
                // only the channels read here.
                FileInfo.SoftwareQioUsedChannel = new List<int>();
                for (int i = 0; i < ucount; i++)
                    FileInfo.SoftwareQioUsedChannel.Add(reader.ReadInt32());
                // The count is read once into i, and j walks up to it. Minor 0 files have no mark
                // section at all.
                if (FileInfo.FileFormatVersion.Minor > 0)
                    for (int i = reader.ReadInt32(), j = 0; j < i; j++)
                        FileInfo.MarkIndex.Add(reader.ReadInt32());
                if (FileInfo.FileFormatVersion.Minor > 1)
                    FileInfo.HasMarkOnly = reader.ReadByte() != 0;
                // Mask channels need minor 3 or more. With minor 2, the layout ends after the
                // mark-only flag.
                if (FileInfo.FileFormatVersion.Minor > 2)
                    for (int i = reader.ReadInt32(), j = 0; j < i; j++)
                        FileInfo.QioMaskChannel.Add(reader.ReadInt32());
                // Leftover chunk bytes become ExtraData so they can be written back unchanged.
                if (reader.BaseStream.Position < infoChunk.StreamPosition + infoChunk.Length)
                    FileInfo.ExtraData = reader.ReadBytes((int)(infoChunk.StreamPosition + infoChunk.Length - reader.BaseStream.Position));
                infoChunk.EndChunk = true;
                reader.BaseStream.Position = lastPosition;
            }
            catch (FaultException<FileFormatErrorCode> error)
            {
                // Version faults pass through with their code. Any other failure becomes the
                // shared format exception below.
                throw new FaultException<FileFormatErrorCode>(error.Code);
            }
            catch
            {
                throw ErrorMessageException;
            }
            finally
            {
                // Checked on both the success and the failure path. A null entry throws the format
                // exception, replacing any exception in flight.
                if (new object[] {FileInfo.FileFormatVersion, FileInfo.Factor, FileInfo.SamplesPerSecond, FileInfo.HasQio,
            FileInfo.SoftwareQioUsedChannel, FileInfo.SoftwareQioChannelCount}.Any(obj => obj == null))
                    throw ErrorMessageException;
            }
        }
        /// <summary>
        /// 初始化Riff格式化查看V5X版本信息
        /// </summary>
        /// <param name="fileInfo">文件对象</param>
        internal QuanenoRiffV5xFileInfo(V5xFileInfo fileInfo)
        {
            this.FileInfo = fileInfo;
        }
        /// <summary>
        /// 序列化为流中字节并返回
        /// </summary>
        /// <param name="writer">Riff格式化文件写入器</param>
        /// <returns>实际写入的字节</returns>
        public long Serialize(RiffFileWriter writer)
        {
            // Each field after the Qio channels is written only when the stored minor version covers it.
            var count = 0L;
            // Both halves of the version come from FileFormatVersion, the same value the gates
            // below test.
            count += writer.WriteValue16((ushort)FileInfo.FileFormatVersion.Minor);
            count += writer.WriteValue16((ushort)FileInfo.FileFormatVersion.Major);
            count += writer.WriteValue8(QuanenoRiffV5xFileInfo.VoiceEncodingFactorConverter.Convert(FileInfo.Factor));
            count += writer.WriteValue32(FileInfo.SamplesPerSecond);
            count += writer.WriteValue8(FileInfo.HasQio);
            // SoftwareQioUsedChannel must hold at least SoftwareQioChannelCount entries.
            count += writer.WriteValue32(FileInfo.SoftwareQioChannelCount);
            for (var i = 0; i < FileInfo.SoftwareQioChannelCount; i++)
                count += writer.WriteValue32(FileInfo.SoftwareQioUsedChannel[i]);
            // Example: with minor 2, the writer emits marks and HasMarkOnly but no mask channel
            // section, exactly what the reader expects for minor 2.
            if (FileInfo.FileFormatVersion.Minor > 0)
            {
                count += writer.WriteValue32(FileInfo.MarkIndex.Count);
                count += FileInfo.MarkIndex.Sum(index => writer.WriteValue32(index));
            }
            if (FileInfo.FileFormatVersion.Minor > 1)
                count += writer.WriteValue8(FileInfo.HasMarkOnly);
            if (FileInfo.FileFormatVersion.Minor > 2)
            {
                // QioMaskChannel is dereferenced directly, so it must exist whenever the minor is
                // 3 or more.
                count += writer.WriteValue32(FileInfo.QioMaskChannel.Count);
                for (var i = 0; i < FileInfo.QioMaskChannel.Count; i++)
                    count += writer.WriteValue32(FileInfo.QioMaskChannel[i]);
            }
            // ExtraData is written last and must be non-null.
            count += writer.Write(FileInfo.ExtraData, 0, FileInfo.ExtraData.Length);
            return count;
        }
    }
}
