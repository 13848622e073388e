/*
 * Reads the V6x info chunk of a RIFF audio file into a V6xFileInfo and writes it back in the
 * layout its minor version selects. The reading constructor seeks to the chunk, requires an exact
 * major-version match and reads the fixed fields, including a play-mode byte. It then reads the
 * Qio flag and channels from minor 1 and mark indexes from minor 2, and keeps the rest of the
 * chunk as ExtraData. Three nested converters translate stored bytes for the encoding factor, the
 * noise-filter optimizer and the play mode, each with its own fallback for unknown values.
 * Serialize applies the same minor-version gates, so an object read and written again keeps its
 * layout.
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
    /// Riff格式化查看器V6X版本信息
    /// </summary>
    internal class QuanenoRiffV6xFileInfo : IRiffFormatSerializable
    {
        /// <summary>
        /// 转换表示
        /// <para>
        /// 可能具有的值为：
        /// 0 : 对话语音
        /// 1 : 播音语音
        /// 2 : 唱歌优化
        /// 3 : 唱歌平衡(自适应非对称)
        /// 4 : 唱歌流畅(自适应)
        /// 5 : 唱歌透亮(自适应对称)
        /// 6 : 唱歌穿透(自适应非对称可选保留音乐中人声参数)
        /// 7 : 唱歌保留(自适应对称可选保留音乐中人声参数)
        /// 8 : 唱歌清晰(运用心理模型的非对称超前滤波)
        /// 9 : 唱歌高低频压力平衡(自适应非对称)
        /// 10: 歌声朦胧穿透优化
        /// 11: 歌声朦胧保留优化
        /// 12: 穿透•保留优化
        /// </para>
        /// </summary>
        private static class VoiceEncodingFactorConverter
        {
            /// <summary>
            /// This table differs from the V5x and V5px tables: GapLess is 0, Standard 1 and Pitch
            /// 2, F1 to F5 are 3 to 7, V7 and V8 are 8 and 9, and V10 to V12 are 10 to 12. Example:
            /// F4 is stored as 6.
            /// </summary>
            private static readonly Dictionary<VoiceEncodingFactor, byte> COLLECTION = new Dictionary<VoiceEncodingFactor, byte>()
            {
                {VoiceEncodingFactor.Standard,  1},
                {VoiceEncodingFactor.GapLess,   0},
                {VoiceEncodingFactor.F1,        3},
                {VoiceEncodingFactor.F2,        4},
                {VoiceEncodingFactor.F3,        5},
                {VoiceEncodingFactor.F4,        6},
                {VoiceEncodingFactor.F5,        7},
                {VoiceEncodingFactor.V7,        8},
                {VoiceEncodingFactor.V8,        9},
                {VoiceEncodingFactor.Pitch,     2},
                {VoiceEncodingFactor.V10,       10},
                {VoiceEncodingFactor.V11,       11},
                {VoiceEncodingFactor.V12,       12}
            };
            /// <summary>
            /// 将Quaneno.Core.VoiceEncodingFactor转换为支持的类型
            /// <para>
            /// 如果目标格式转换列表没有指定的值类型，则使用默认值23（VoiceEncodingFactor.Pitch）
            /// </para>
            /// </summary>
            /// <param name="factor">需要转换的值</param>
            /// <returns>可用于保存的转换值</returns>
            public static byte Convert(VoiceEncodingFactor factor)
            {
                // Factors outside the table, such as V9 or Extra, are written as Pitch's byte, 2.
                return COLLECTION[COLLECTION.ContainsKey(factor) ? factor : VoiceEncodingFactor.Pitch];
            }
            /// <summary>
            /// 将支持保存的值类型转换为Quaneno.Core.VoiceEncodingFactor
            /// <para>
            /// 如果目标格式转换列表没有指定的值类型，则使用默认值23（VoiceEncodingFactor.Pitch）
            /// </para>
            /// </summary>
            /// <param name="value">转换之前的值</param>
            /// <returns>可用于保存的转换值</returns>
            public static VoiceEncodingFactor Convert(byte value)
            {
                // Where is lazy, so the loop returns the first pair whose value matches. The
                // values are unique, so at most one can.
                foreach (var item in COLLECTION.Where(list => list.Value == value))
                    return item.Key;
                // Bytes above 12 read back as Pitch.
                return VoiceEncodingFactor.Pitch;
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
            /// Stored bytes are 0 for None, 1 for Agentum and 129 for SpecialAgentum.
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
                // An unlisted optimizer type is written as 0, None's byte.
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
                foreach (var item in COLLECTION.Where(list => list.Value == value))
                    return item.Key;
                // Any other byte, such as 2, reads back as None.
                return NoiseFilterEqOptimizerType.None;
            }
        }
        /// <summary>
        /// 转换表示
        /// <para>
        /// 可能具有的值为：
        /// 0 : 对话视频
        /// 1 : 播报模式
        /// 2 : 歌曲模式
        /// </para>
        /// </summary>
        private static class PlayModeConverter
        {
            /// <summary>
            /// Play mode reuses VoiceEncodingFactor values but keeps only four of them: GapLess 0,
            /// Standard 1, Pitch 2 and Extended 3.
            /// </summary>
            private static readonly Dictionary<VoiceEncodingFactor, byte> COLLECTION = new Dictionary<VoiceEncodingFactor, byte>()
            {
                {VoiceEncodingFactor.Standard,  1},
                {VoiceEncodingFactor.GapLess,   0},
                {VoiceEncodingFactor.Pitch,     2},
                {VoiceEncodingFactor.Extended,  3}
            };
            /// <summary>
            /// 将Quaneno.Core.VoiceEncodingFactor的类别转换为支持的类型
            /// <para>
            /// 如果目标格式转换列表没有指定的值类型，则使用默认值0（VoiceEncodingFactor.GapLess）
            /// </para>
            /// </summary>
            /// <param name="factor">需要转换的值</param>
            /// <returns>可用于保存的转换值</returns>
            public static byte Convert(VoiceEncodingFactor factor)
            {
                // A factor with no play-mode entry, such as F1, is written as 0, the same byte as
                // GapLess.
                return (byte)(COLLECTION.ContainsKey(factor) ? COLLECTION[factor] : 0);
            }
            /// <summary>
            /// 将支持保存的值类型转换为Quaneno.Core.VoiceEncodingFactor
            /// <para>
            /// 如果目标格式转换列表没有指定的值类型，则使用默认值22（VoiceEncodingFactor.GapLess）
            /// </para>
            /// </summary>
            /// <param name="value">转换之前的值</param>
            /// <returns>可用于保存的转换值</returns>
            public static VoiceEncodingFactor Convert(byte value)
            {
                foreach (var item in COLLECTION.Where(list => list.Value == value))
                    return item.Key;
                // Bytes above 3 read back as GapLess, which matches the writer storing unknown
                // modes as 0.
                return VoiceEncodingFactor.GapLess;
            }
        }

        /// <summary>
        /// Riff格式化V6X字段错误消息
        /// </summary>
        private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno V6x encoded audioSource audio source format.");
        /// <summary>
        /// V6X格式保存文件信息
        /// </summary>
        public V6xFileInfo FileInfo
        {
            get;
            internal set;
        } = new V6xFileInfo();
        /// <summary>
        /// 初始化Riff格式化查看V6X版本信息
        /// </summary>
        internal QuanenoRiffV6xFileInfo(BinaryReader reader, RiffChunk infoChunk)
        {
            try
            {
                // The saved position is put back only after a successful read.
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
                // The minor-0 layout is factor, Int32 sample rate, noise-filter flag, optimizer
                // byte, play-mode byte and header flag. Each flag is true for any nonzero byte.
                FileInfo.Factor = QuanenoRiffV6xFileInfo.VoiceEncodingFactorConverter.Convert(reader.ReadByte());
                FileInfo.SamplesPerSecond = reader.ReadInt32();
                FileInfo.NoiseFilterEq = reader.ReadByte() != 0;
                FileInfo.NoiseFilterEqValue = QuanenoRiffV6xFileInfo.NoiseFilterEqOptimizerTypeConverter.Convert(reader.ReadByte());
                FileInfo.PlayMode = QuanenoRiffV6xFileInfo.PlayModeConverter.Convert(reader.ReadByte());
                FileInfo.HasHeader = reader.ReadByte() != 0;
                // The Qio flag and software channel list exist only from minor 1. A minor-0 file
                // leaves HasQio and the channel list at their defaults.
                if (FileInfo.FileFormatVersion.Minor > 0)
                {
                    FileInfo.HasQio = reader.ReadByte() != 0;
                    var ucount = reader.ReadInt32();
                    FileInfo.SoftwareQioUsedChannel = new List<int>();
                    for (int i = 0; i < ucount; i++)
                        FileInfo.SoftwareQioUsedChannel.Add(reader.ReadInt32());
                }
                // Mark indexes need minor 2. The count is read once, and that many Int32 values
                // follow.
                if (FileInfo.FileFormatVersion.Minor > 1)
                    for (int i = reader.ReadInt32(), j = 0; j < i; j++)
                        FileInfo.MarkIndex.Add(reader.ReadInt32());
                // Trailing bytes past the known fields are kept as ExtraData for Serialize to
                // write back.
                if (reader.BaseStream.Position < infoChunk.StreamPosition + infoChunk.Length)
                    FileInfo.ExtraData = reader.ReadBytes((int)(infoChunk.StreamPosition + infoChunk.Length - reader.BaseStream.Position));
                infoChunk.EndChunk = true;
                reader.BaseStream.Position = lastPosition;
            }
            catch (FaultException<FileFormatErrorCode> error)
            {
                // Version faults keep their code. Other failures, such as a truncated chunk,
                // become the shared format exception below.
                throw new FaultException<FileFormatErrorCode>(error.Code);
            }
            catch
            {
                throw ErrorMessageException;
            }
            finally
            {
                // Runs on success and failure alike. A null entry throws the format exception,
                // replacing any exception in flight.
                if (new object[] { FileInfo.FileFormatVersion, FileInfo.Factor, FileInfo.SamplesPerSecond }.Any(obj => obj == null))
                    throw ErrorMessageException;
            }
        }
        /// <summary>
        /// 初始化Riff格式化查看V6X版本信息
        /// </summary>
        /// <param name="fileInfo">文件对象</param>
        internal QuanenoRiffV6xFileInfo(V6xFileInfo fileInfo)
        {
            // Wraps an existing object for writing without reading or checking it.
            this.FileInfo = fileInfo;
        }
        /// <summary>
        /// 序列化为流中字节并返回
        /// </summary>
        /// <param name="writer">Riff格式化文件写入器</param>
        /// <returns>实际写入的字节</returns>
        public long Serialize(RiffFileWriter writer)
        {
            // Each writer call returns its byte count, and these are summed into the result.
            var count = 0L;
            // The writer emits the layout that matches the stored minor version.
            count += writer.WriteValue16((ushort)FileInfo.FileFormatVersion.Minor);
            count += writer.WriteValue16((ushort)FileInfo.FileFormatVersion.Major);
            // Factor and PlayMode go into separate bytes through different tables. A value like
            // Extended therefore survives as a play mode, but as a factor it is written as Pitch's
            // byte.
            count += writer.WriteValue8(QuanenoRiffV6xFileInfo.VoiceEncodingFactorConverter.Convert(FileInfo.Factor));
            count += writer.WriteValue32(FileInfo.SamplesPerSecond);
            count += writer.WriteValue8(FileInfo.NoiseFilterEq);
            count += writer.WriteValue8(NoiseFilterEqOptimizerTypeConverter.Convert(FileInfo.NoiseFilterEqValue));
            count += writer.WriteValue8(PlayModeConverter.Convert(FileInfo.PlayMode));
            count += writer.WriteValue8(FileInfo.HasHeader);
            // Example: minor 0 ends after the header flag. Minor 1 adds the Qio flag and
            // SoftwareQioChannelCount entries from SoftwareQioUsedChannel, which must hold that
            // many.
            if (FileInfo.FileFormatVersion.Minor > 0)
            {
                count += writer.WriteValue8(FileInfo.HasQio);
                count += writer.WriteValue32(FileInfo.SoftwareQioChannelCount);
                for (var i = 0; i < FileInfo.SoftwareQioChannelCount; i++)
                    count += writer.WriteValue32(FileInfo.SoftwareQioUsedChannel[i]);
            }
            // Mark indexes are written for minor 2 or more. Sum runs the write for every index and
            // adds up the byte counts.
            if (FileInfo.FileFormatVersion.Minor > 1)
            {
                count += writer.WriteValue32(FileInfo.MarkIndex.Count);
                count += FileInfo.MarkIndex.Sum(index => writer.WriteValue32(index));
            }
            // ExtraData is appended last and must be non-null.
            count += writer.Write(FileInfo.ExtraData, 0, FileInfo.ExtraData.Length);
            return count;
        }
    }
}
