/*
 * Reads the V5px info chunk of a RIFF audio file into a V5pxFileInfo and writes such an object
 * back out as bytes. The reading constructor seeks to the chunk and requires the stored major
 * version to equal the one FileInfo expects. It then reads the fixed fields, followed by fields
 * gated on ever higher minor versions, and keeps any unread tail of the chunk as ExtraData. Three
 * nested converters translate between stored bytes and setting values in both directions, falling
 * back to a default on unknown input. Serialize emits every field in the order of the newest
 * reader branch, whatever the version, and returns the byte count the writer reports.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Quaneno.Core;
using Quaneno.Core.Files;
using Quaneno.Util;
using Quaneno.Audio.Encode;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// Riff格式化查看器V5PX版本信息
    /// </summary>
    internal class QuanenoRiffV5pxFileInfo : IRiffFormatSerializable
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
            /// Maps each supported factor to its stored byte. The bytes run from 12 down to 0 with
            /// no repeats, so a lookup in either direction has at most one match. Example: V7 is
            /// stored as 6, and a stored 6 reads back as V7.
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
                // A factor missing from the table is written as the entry for F5, which the table
                // stores as 5. A known factor such as F3 writes 3.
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
                // Scans the pairs for the stored byte. Because the values are unique, enumeration
                // order cannot change the result.
                foreach (var pair in COLLECTION)
                    if (pair.Value == value)
                        return pair.Key;
                // Any byte above 12 lands here, so reading 200 yields F5 rather than failing.
                return VoiceEncodingFactor.F5;
            }
        }
        /// <summary>
        /// 转换表示
        /// <para>
        /// 可能具有的值为：
        /// 0 : 普通滤波
        /// 1 : 增强强度
        /// 129 : 超级音效
        /// </para>
        /// </summary>
        private static class NoiseFilterEqOptimizerTypeConverter
        {
            /// <summary>
            /// Only three settings have stored bytes: None as 0, Agentum as 1 and SpecialAgentum as
            /// 129.
            /// </summary>
            private static readonly Dictionary<NoiseFilterEqOptimizerType, byte> COLLECTION = new Dictionary<NoiseFilterEqOptimizerType, byte>()
            {
                {NoiseFilterEqOptimizerType.None,           0},
                {NoiseFilterEqOptimizerType.Agentum,        1},
                {NoiseFilterEqOptimizerType.SpecialAgentum, 129}
            };
            /// <summary>
            /// 将Quaneno.Core.NoiseFilterEqOptimizerType转换为支持的类型
            /// <para>
            /// 如果目标格式转换列表没有指定的值类型，则使用默认值3（NoiseFilterEqOptimizerType.None）
            /// </para>
            /// </summary>
            /// <param name="type">需要转换的值</param>
            /// <returns>可用于保存的转换值</returns>
            public static byte Convert(NoiseFilterEqOptimizerType type)
            {
                // An unlisted setting is written as None's byte, 0.
                return COLLECTION[COLLECTION.ContainsKey(type) ? type : NoiseFilterEqOptimizerType.None];
            }
            /// <summary>
            /// 将支持保存的值类型转换为Quaneno.Core.NoiseFilterEqOptimizerType
            /// <para>
            /// 如果目标格式转换列表没有指定的值类型，则使用默认值3（NoiseFilterEqOptimizerType.None）
            /// </para>
            /// </summary>
            /// <param name="value">转换之前的值</param>
            /// <returns>可用于保存的转换值</returns>
            public static NoiseFilterEqOptimizerType Convert(byte value)
            {
                foreach (var pair in COLLECTION)
                    if (pair.Value == value)
                        return pair.Key;
                // Bytes other than 0, 1 and 129, such as 2, read back as None.
                return NoiseFilterEqOptimizerType.None;
            }
        }
        /// <summary>
        /// 转换表示
        /// <para>
        /// 可能具有的值为：
        /// 0 : 软件解密IQ编码（不再支持）
        /// 1 : 硬件解密IQ编码
        /// 2 : 软硬件结合编码（已弃用）
        /// </para>
        /// </summary>
        private static class QIOEncodeFormatTypeConverter
        {
            /// <summary>
            /// 将Quaneno.Audio.Encode.QIOEncodeFormatType转换为支持的类型
            /// </summary>
            /// <param name="type">需要转换的值</param>
            /// <returns>可用于保存的转换值</returns>
            public static byte Convert(QIOEncodeFormatType type)
            {
                // Writes the enum's underlying numeric value directly. Convert.ToByte throws
                // OverflowException if that value does not fit in a byte.
                return System.Convert.ToByte(type);
            }
            /// <summary>
            /// 将支持保存的值类型转换为Quaneno.Audio.Encode.QIOEncodeFormatType
            /// </summary>
            /// <param name="value">转换之前的值</param>
            /// <returns>可用于保存的转换值</returns>
            public static QIOEncodeFormatType Convert(byte value)
            {
                // Rebuilds a possibly combined value. Every member whose byte form shares at least
                // one set bit with the stored byte is ORed into the result, so a stored 0 leaves
                // Standard unchanged.
                var type = QIOEncodeFormatType.Standard;
                foreach (var item in Enum.GetValues(typeof(QIOEncodeFormatType)).OfType<QIOEncodeFormatType>().Where(item => (value & System.Convert.ToByte(item)) != 0))
                    type |= item;
                return type;
            }
        }

        /// <summary>
        /// Riff格式化V5PX字段错误消息
        /// </summary>
        private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno v5px encoded audioSource audio source format.");
        /// <summary>
        /// V5PX格式保存文件信息
        /// </summary>
        public V5pxFileInfo FileInfo
        {
            get;
            internal set;
        } = new V5pxFileInfo();
        /// <summary>
        /// 初始化Riff格式化查看V5PX版本信息
        /// </summary>
        internal QuanenoRiffV5pxFileInfo(BinaryReader reader, RiffChunk infoChunk)
        {
            // Failures inside reach the caller as one of two types: a FaultException carrying a
            // file-format code, or the shared FormatException.
            try
            {
                // The caller's stream position is saved so the reader can be handed back where it
                // was. It is restored only on the success path, after the chunk is fully consumed.
                var lastPosition = reader.BaseStream.Position;


                // Fields are read relative to the chunk's StreamPosition: first the minor version,
                // then the major version, each a little-endian UInt16.
                reader.BaseStream.Position = infoChunk.StreamPosition;
                FileInfo.FileFormatVersion.Minor = reader.ReadUInt16();
                FileInfo.FileFormatVersion.Major = reader.ReadUInt16();
                // Only an exact major-version match proceeds. A newer major raises
                // NewVersionRequired and an older one UpdateRequired, both as a FaultException
                // carrying the code.
                if (FileInfo.FileFormatVersion.Major > FileInfo.Version.Major)
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.NewVersionRequired);
                if (FileInfo.FileFormatVersion.Major < FileInfo.Version.Major)
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.UpdateRequired);
                // The fixed part of the layout follows: factor byte, Int32 sample rate,
                // noise-filter flag byte, optimizer byte, header flag and Qio flag. Each flag is
                // true for any nonzero byte.
                FileInfo.Factor = QuanenoRiffV5pxFileInfo.VoiceEncodingFactorConverter.Convert(reader.ReadByte());
                FileInfo.SamplesPerSecond = reader.ReadInt32();
                FileInfo.NoiseFilterEq = reader.ReadByte() != 0;
                FileInfo.NoiseFilterEqValue = QuanenoRiffV5pxFileInfo.NoiseFilterEqOptimizerTypeConverter.Convert(reader.ReadByte());
                FileInfo.HasHeader = reader.ReadByte() != 0;
                FileInfo.HasQio = reader.ReadByte() != 0;
                // An Int32 count precedes the software Qio channel list. A zero or negative count
                // adds nothing, and entries are appended to the list FileInfo already holds.
                var ucount = reader.ReadInt32();
                for (int i = 0; i < ucount; i++)
                    FileInfo.SoftwareQioUsedChannel.Add(reader.ReadInt32());
                // From here on, each field exists only in newer minor versions. A file with minor
                // 0 stops after the channel list, and the remaining fields keep their defaults.
                if (FileInfo.FileFormatVersion.Minor > 0)
                    FileInfo.IsSpeech = reader.ReadByte() != 0;
                // FormatVersion needs minor 2 or more and is forced to 0 otherwise, unlike the
                // other gated fields, which keep their defaults.
                FileInfo.FormatVersion = FileInfo.FileFormatVersion.Minor > 1 ? reader.ReadInt32() : 0;
                // Minors 3 and 4 add nothing beyond FormatVersion. Mark indexes, count-prefixed
                // like the channel list, need minor 5 or more.
                if (FileInfo.FileFormatVersion.Minor > 4)
                {
                    var count = reader.ReadInt32();
                    for (int i = 0; i < count; i++)
                        FileInfo.MarkIndex.Add(reader.ReadInt32());
                }
                if (FileInfo.FileFormatVersion.Minor > 5)
                    FileInfo.HasMarkOnly = reader.ReadByte() != 0;
                // Minor 7 adds the software mask channel list, again count-prefixed.
                if (FileInfo.FileFormatVersion.Minor > 6)
                {
                    var ucountS = reader.ReadInt32();
                    for (int i = 0; i < ucountS; i++)
                        FileInfo.SoftwareQioMaskChannel.Add(reader.ReadInt32());
                }
                // Minor 8 stores the encode format as a single flag byte: nonzero means Hardware,
                // zero means Standard.
                if (FileInfo.FileFormatVersion.Minor > 7)
                    FileInfo.QIOEncodeFormat = reader.ReadByte() != 0 ? QIOEncodeFormatType.Hardware : QIOEncodeFormatType.Standard;
                // Minor 9 or later still carries the flag byte read above, then a second byte,
                // decoded by the converter, that overwrites it, followed by the hardware used and
                // mask channel lists. Example: minor 9 reads both bytes, while minor 8 reads only
                // the flag.
                if (FileInfo.FileFormatVersion.Minor > 8)
                {
                    FileInfo.QIOEncodeFormat = QuanenoRiffV5pxFileInfo.QIOEncodeFormatTypeConverter.Convert(reader.ReadByte());
                    ucount = reader.ReadInt32();
                    for (int i = 0; i < ucount; i++)
                        FileInfo.HardwareQioUsedChannel.Add(reader.ReadInt32());
                    ucount = reader.ReadInt32();
                    for (int i = 0; i < ucount; i++)
                        FileInfo.HardwareQioMaskChannel.Add(reader.ReadInt32());
                }

                // Whatever the chunk holds beyond the known fields is kept as raw ExtraData so
                // Serialize can write it back. If the reader already stands at or past the chunk
                // end, ExtraData keeps its default.
                if (reader.BaseStream.Position < infoChunk.StreamPosition + infoChunk.Length)
                    FileInfo.ExtraData = reader.ReadBytes((int)(infoChunk.StreamPosition + infoChunk.Length - reader.BaseStream.Position));
                // Marks the chunk as consumed for the caller before the stream returns to its
                // saved position.
                infoChunk.EndChunk = true;
                reader.BaseStream.Position = lastPosition;
            }
            catch (FaultException<FileFormatErrorCode> error)
            {
                // Rethrows a fresh FaultException with the same code, which covers both
                // version-mismatch cases.
                throw new FaultException<FileFormatErrorCode>(error.Code);
            }
            catch
            {
                // Any other failure, such as EndOfStreamException from a truncated chunk, is
                // reported as the shared format exception instance.
                throw ErrorMessageException;
            }
            finally
            {
                // Runs after success and after failure alike. If any listed value is null, it
                // throws the format exception, which replaces any exception already on its way
                // out.
                if (new object[] {
                    FileInfo.FileFormatVersion, FileInfo.Factor, FileInfo.SamplesPerSecond, FileInfo.NoiseFilterEq,
                    FileInfo.NoiseFilterEqValue, FileInfo.HasHeader,  FileInfo.HasQio, FileInfo.SoftwareQioUsedChannel,
                    FileInfo.SoftwareQioChannelCount, FileInfo.IsSpeech, FileInfo.FormatVersion
                }.Any(obj => obj == null))
                    throw ErrorMessageException;
            }
        }
        /// <summary>
        /// 初始化Riff格式化查看
        /// </summary>
        /// <param name="fileInfo">文件对象</param>
        internal QuanenoRiffV5pxFileInfo(V5pxFileInfo fileInfo)
        {
            // Wraps an existing object for writing. Nothing is read or validated.
            this.FileInfo = fileInfo;
        }
        /// <summary>
        /// 序列化为流中字节并返回
        /// </summary>
        /// <param name="writer">Riff格式化文件写入器</param>
        /// <returns>实际写入的字节</returns>
        public long Serialize(RiffFileWriter writer)
        {
            // Each writer call returns the number of bytes it wrote, and these are summed into the
            // result.
            var count = 0L;
            // The minor version written comes from FileInfo.Version, while the major comes from
            // FileFormatVersion.
            count += writer.WriteValue16((ushort)FileInfo.Version.Minor);
            count += writer.WriteValue16((ushort)FileInfo.FileFormatVersion.Major);
            count += writer.WriteValue8(QuanenoRiffV5pxFileInfo.VoiceEncodingFactorConverter.Convert(FileInfo.Factor));
            count += writer.WriteValue32(FileInfo.SamplesPerSecond);
            count += writer.WriteValue8(FileInfo.NoiseFilterEq);
            count += writer.WriteValue8(QuanenoRiffV5pxFileInfo.NoiseFilterEqOptimizerTypeConverter.Convert(FileInfo.NoiseFilterEqValue));
            count += writer.WriteValue8(FileInfo.HasHeader);
            count += writer.WriteValue8(FileInfo.HasQio);
            // The written count is SoftwareQioChannelCount, and the loop indexes
            // SoftwareQioUsedChannel up to it, so the list must hold at least that many entries.
            count += writer.WriteValue32(FileInfo.SoftwareQioChannelCount);
            for (var i = 0; i < FileInfo.SoftwareQioChannelCount; i++)
                count += writer.WriteValue32(FileInfo.SoftwareQioUsedChannel[i]);
            count += writer.WriteValue8(FileInfo.IsSpeech);
            count += writer.WriteValue32(FileInfo.FormatVersion);
            // Sum runs the lambda for every index immediately, writing each mark and adding up its
            // byte counts. An empty list writes just the zero count.
            count += writer.WriteValue32(FileInfo.MarkIndex.Count);
            count += FileInfo.MarkIndex.Sum(index => writer.WriteValue32(index));
            //version >= 1.6
            count += writer.WriteValue8(FileInfo.HasMarkOnly);
            // A null mask list is written as count 0 with no entries, which a reader of minor 7 or
            // later reads back as no entries.
            count += writer.WriteValue32(FileInfo.SoftwareQioMaskChannel?.Count ?? 0);
            for (var i = 0; i < (FileInfo.SoftwareQioMaskChannel?.Count ?? 0); i++)
                count += writer.WriteValue32(FileInfo.SoftwareQioMaskChannel[i]);
            //version >= 1.8
            count += writer.WriteValue8(FileInfo.QIOEncodeFormat == QIOEncodeFormatType.Hardware);
            // Two encode-format bytes are written to match the reader: the Hardware flag above,
            // read from minor 8, and this converted value, which minor 9 readers use to overwrite
            // the flag.
            count += writer.WriteValue8(QuanenoRiffV5pxFileInfo.QIOEncodeFormatTypeConverter.Convert(FileInfo.QIOEncodeFormat));
            // Same precondition as the software list: HardwareQioUsedChannel must hold at least
            // HardwareQioChannelCount entries.
            count += writer.WriteValue32(FileInfo.HardwareQioChannelCount);
            for (var i = 0; i < FileInfo.HardwareQioChannelCount; i++)
                count += writer.WriteValue32(FileInfo.HardwareQioUsedChannel[i]);
            count += writer.WriteValue32(FileInfo.HardwareQioMaskChannel?.Count ?? 0);
            for (var i = 0; i < (FileInfo.HardwareQioMaskChannel?.Count ?? 0); i++)
                count += writer.WriteValue32(FileInfo.HardwareQioMaskChannel[i]);
            // ExtraData goes last, so bytes the reader did not recognise return to the same place.
            // It must be non-null, since its Length is read.
            count += writer.Write(FileInfo.ExtraData, 0, FileInfo.ExtraData.Length);
            return count;
        }
    }
}
