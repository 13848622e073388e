/*
 * Reads and writes the payload of a RIFF info chunk for the v4x voice format. The reading
 * constructor seeks to the chunk and rejects any major version other than FileInfo.Version.Major.
 * It then reads encoding settings, the used-channel list and filter flags, and the stored minor
 * version decides which later fields exist: the optimizer type from minor 1, the mark list from 2,
 * the mark-only flag from 3 and the mask list from 4. Leftover chunk bytes go to ExtraData and the
 * stream position is restored. Serialize writes the same fields under the same minor-version
 * gates, so reading and writing must change together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using Quaneno.Util;
using Quaneno.Core;
using Quaneno.Core.Files;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// RIFF 보이스의 INFO 정보를 가진다.
    /// </summary>
    internal class QuanenoRiffV4xFileInfo : IRiffFormatSerializable
    {
        /// <summary>
        /// 보이스 형식 버젼과 포멧에 대한 정보 
        /// </summary>
        public V4xFileInfo FileInfo { get; internal set; } = new V4xFileInfo();

        #region Constructor/Destructor

        /// <summary>
        /// 스트림으로 부터 형식의 정보를 생성한다.
        /// </summary>
        internal QuanenoRiffV4xFileInfo(BinaryReader reader, RiffChunk chunkRecord)
        {
            try
            {
                var position = reader.BaseStream.Position;
                reader.BaseStream.Position = chunkRecord.StreamPosition;
                FileInfo.FileFormatVersion.Minor = reader.ReadUInt16();
                FileInfo.FileFormatVersion.Major = reader.ReadUInt16();
                // Only the major number must match; the minor number is kept and later selects
                // which optional fields are read.
                if (FileInfo.FileFormatVersion.Major > FileInfo.Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.FileVersionNewer);
                }
                if (FileInfo.FileFormatVersion.Major < FileInfo.Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.FileVersionOld);
                }

                // Byte fields are mapped through the converters below, which fall back to a
                // default on unknown values instead of throwing; flag bytes count as true for any
                // nonzero value.
                FileInfo.Factor = VoiceEncodingFactorConverter.Convert(reader.ReadByte());
                FileInfo.SamplesPerSecond = reader.ReadInt32();
                FileInfo.HasQio = reader.ReadByte() != 0;

                // This count sizes the used-channel list.
                var qioCannelCount = reader.ReadInt32();
                // A new list replaces whatever FileInfo held, and each entry is a 4-byte integer,
                // so a count of 2 consumes 8 bytes.
                FileInfo.SoftwareQioUsedChannel = new List<int>();
                for (var index = 0; index < qioCannelCount; index++)
                    FileInfo.SoftwareQioUsedChannel.Add(reader.ReadInt32());

                FileInfo.FrameSize = NY4VoiceFrameSizeConverter.Convert(reader.ReadByte());
                FileInfo.NoiseFilter = reader.ReadByte() != 0;
                FileInfo.IsDifferentialMode = reader.ReadByte() != 0;
                FileInfo.NoiseFilterEq = reader.ReadByte() != 0;
                // Minor 0 files carry no optimizer byte, so the value defaults to Type1 without
                // reading; from minor 1 on, the byte is read and mapped.
                FileInfo.NoiseFilterEqValue = FileInfo.FileFormatVersion.Minor > 0
                ? NoiseFilterEqOptimizerTypeConverter.Convert(reader.ReadByte())
                : NoiseFilterEqOptimizerType.Type1;

                if (FileInfo.FileFormatVersion.Minor > 1)
                {
                    // Marks are appended to the MarkIndex list that FileInfo already holds rather
                    // than to a new list.
                    var markCount = reader.ReadInt32();
                    for (var index = 0; index < markCount; index++)
                        FileInfo.MarkIndex.Add(reader.ReadInt32());
                }

                if (FileInfo.FileFormatVersion.Minor > 2)
                {
                    FileInfo.HasMarkOnly = reader.ReadByte() != 0;
                }

                // The mask list is present from minor 4 on and is read using its stored count.
                if (FileInfo.FileFormatVersion.Minor > 3)
                {
                    var maskCount = reader.ReadInt32();
                    FileInfo.QioMaskChannel = new List<int>();
                    for (var index = 0; index < maskCount; index++)
                        FileInfo.QioMaskChannel.Add(reader.ReadInt32());
                }

                // The rest of the chunk is opaque; for example, minor 4 with two used channels,
                // one mark and no masks parses 40 bytes, so a 50-byte chunk leaves 10 bytes in
                // ExtraData.
                if (reader.BaseStream.Position < chunkRecord.StreamPosition + chunkRecord.Length)
                {
                    FileInfo.ExtraData = reader.ReadBytes(
                        (int)(chunkRecord.StreamPosition + chunkRecord.Length - reader.BaseStream.Position));
                }

                chunkRecord.EndChunk = true;
                reader.BaseStream.Position = position;
            }
            catch (FaultException<FileFormatErrorCode> e)
            {
                // Version errors keep their code; all other failures, including reading past the
                // end of a truncated chunk, turn into the FormatException field.
                throw new FaultException<FileFormatErrorCode>(e.Code);
            }
            catch
            {
                throw ErrorMessageException;
            }
            finally
            {
                // The finally block runs after success and failure; if it throws, its
                // FormatException replaces any exception already propagating.
                if (new object[]
                {
                    FileInfo.FileFormatVersion,
                    FileInfo.Factor,
                    FileInfo.SamplesPerSecond,
                    FileInfo.HasQio,
                    FileInfo.SoftwareQioChannelCount,
                    FileInfo.SoftwareQioUsedChannel,
                    FileInfo.FrameSize,
                    FileInfo.NoiseFilter,
                    FileInfo.IsDifferentialMode,
                    FileInfo.NoiseFilterEq
                }.Any(obj => obj == null))
                {
                    throw ErrorMessageException;
                }
            }

        }

        readonly FormatException ErrorMessageException = new FormatException(
            $"not a Quaneno v4x encoded audioSource audio source format.");

        /// <summary>
        /// Maps each FactorN to byte N-1, for example Factor13 to 12; an unknown byte such as 13
        /// reads as Factor6, and an unmapped factor writes Factor6's byte 5.
        /// </summary>
        private static class VoiceEncodingFactorConverter
        {
            private static readonly Dictionary<VoiceEncodingFactor, byte> COLLECTION =
                new Dictionary<VoiceEncodingFactor, byte>
                {
                    {VoiceEncodingFactor.Factor13, 12},
                    {VoiceEncodingFactor.Factor12, 11},
                    {VoiceEncodingFactor.Factor11, 10},
                    {VoiceEncodingFactor.Factor10, 9},
                    {VoiceEncodingFactor.Factor9, 8},
                    {VoiceEncodingFactor.Factor8, 7},
                    {VoiceEncodingFactor.Factor7, 6},
                    {VoiceEncodingFactor.Factor6, 5},
                    {VoiceEncodingFactor.Factor5, 4},
                    {VoiceEncodingFactor.Factor4, 3},
                    {VoiceEncodingFactor.Factor3, 2},
                    {VoiceEncodingFactor.Factor2, 1},
                    {VoiceEncodingFactor.Factor1, 0},
                };

            public static byte Convert(VoiceEncodingFactor factor)
            {
                return COLLECTION[COLLECTION.ContainsKey(factor) ? factor : VoiceEncodingFactor.Factor6];
            }

            /// <summary>
            /// The dictionary is keyed by the enum, so finding a key by its byte needs this scan
            /// over the 13 entries.
            /// </summary>
            public static VoiceEncodingFactor Convert(byte value)
            {
                foreach (var list in COLLECTION)
                {
                    if (list.Value == value)
                        return list.Key;
                }
                return VoiceEncodingFactor.Factor6;
            }
        }

        /// <summary>
        /// Byte 0 is FrameSize32 and 1 is FrameSize64; any other byte, or a size missing from the
        /// table, falls back to FrameSize32.
        /// </summary>
        private static class NY4VoiceFrameSizeConverter
        {
            private static readonly Dictionary<NY4VoiceFrameSize, byte> COLLECTION =
                new Dictionary<NY4VoiceFrameSize, byte>
                {
                    {NY4VoiceFrameSize.FrameSize32, 0},
                    {NY4VoiceFrameSize.FrameSize64, 1},
                };

            public static byte Convert(NY4VoiceFrameSize factor)
            {
                return COLLECTION[COLLECTION.ContainsKey(factor) ? factor : NY4VoiceFrameSize.FrameSize32];
            }

            public static NY4VoiceFrameSize Convert(byte value)
            {
                foreach (var list in COLLECTION)
                {
                    if (list.Value == value)
                        return list.Key;
                }
                return NY4VoiceFrameSize.FrameSize32;
            }
        }

        /// <summary>
        /// The byte values are not sequential: Type2 is 0, Type1 is 1 and Type3 is 129. Unknown
        /// bytes and unmapped types fall back to Type2, byte 0, which differs from the Type1
        /// default used for minor 0 files.
        /// </summary>
        private static class NoiseFilterEqOptimizerTypeConverter
        {
            private static readonly Dictionary<NoiseFilterEqOptimizerType, byte> COLLECTION =
                new Dictionary<NoiseFilterEqOptimizerType, byte>
                {
                    {NoiseFilterEqOptimizerType.Type2, 0},
                    {NoiseFilterEqOptimizerType.Type1, 1},
                    {NoiseFilterEqOptimizerType.Type3, 129}
                };

            public static byte Convert(NoiseFilterEqOptimizerType type)
            {
                return COLLECTION[COLLECTION.ContainsKey(type) ? type : NoiseFilterEqOptimizerType.Type2];
            }

            public static NoiseFilterEqOptimizerType Convert(byte value)
            {
                foreach (var list in COLLECTION)
                {
                    if (list.Value == value)
                        return list.Key;
                }
                return NoiseFilterEqOptimizerType.Type2;
            }
        }

        /// <summary>
        /// Takes the caller's object as it is, for writing through Serialize.
        /// </summary>
        internal QuanenoRiffV4xFileInfo(V4xFileInfo fileInfo)
        {
            FileInfo = fileInfo;
        }

        #endregion

        #region Methods
        /// <summary> ChunkRecord DATA 쓰기 
        /// </summary>
        public long Serialize(RiffFileWriter writer)
        {
            // Writes the layout of the minor version that is stored, so the optional fields
            // match what the reader expects for that minor version.
            long length = 0;
            length += writer.WriteValue16((ushort)FileInfo.FileFormatVersion.Minor);
            length += writer.WriteValue16((ushort)FileInfo.FileFormatVersion.Major);
            length += writer.WriteValue8(VoiceEncodingFactorConverter.Convert(FileInfo.Factor));
            length += writer.WriteValue32(FileInfo.SamplesPerSecond);
            length += writer.WriteValue8(FileInfo.HasQio);
            // The count written is SoftwareQioChannelCount, and that many entries are taken by
            // index from SoftwareQioUsedChannel, so the list must hold at least that many.
            length += writer.WriteValue32(FileInfo.SoftwareQioChannelCount);
            for (int i = 0; i < FileInfo.SoftwareQioChannelCount; i++)
            {
                length += writer.WriteValue32(FileInfo.SoftwareQioUsedChannel[i]);
            }
            length += writer.WriteValue8(NY4VoiceFrameSizeConverter.Convert(FileInfo.FrameSize));
            length += writer.WriteValue8(FileInfo.NoiseFilter);
            length += writer.WriteValue8(FileInfo.IsDifferentialMode);
            length += writer.WriteValue8(FileInfo.NoiseFilterEq);
            // Each gate here mirrors the one in the reading constructor; a minor 0 object skips
            // the optimizer byte even if NoiseFilterEqValue was set.
            if (FileInfo.FileFormatVersion.Minor > 0)
                length += writer.WriteValue8(NoiseFilterEqOptimizerTypeConverter.Convert(FileInfo.NoiseFilterEqValue));

            if (FileInfo.FileFormatVersion.Minor > 1)
            {
                length += writer.WriteValue32(FileInfo.MarkIndex.Count);
                // Sum calls WriteValue32 once per mark in list order and adds up the returned
                // counts.
                length += FileInfo.MarkIndex.Sum(writer.WriteValue32);
            }

            if (FileInfo.FileFormatVersion.Minor > 2)
                length += writer.WriteValue8(FileInfo.HasMarkOnly);

            // The reader uses this count to read the mask entries.
            if (FileInfo.FileFormatVersion.Minor > 3)
            {
                length += writer.WriteValue32(FileInfo.QioMaskChannel.Count);
                for (int i = 0; i < FileInfo.QioMaskChannel.Count; i++)
                {
                    length += writer.WriteValue32(FileInfo.QioMaskChannel[i]);
                }
            }

            // ExtraData goes last, after all gated fields, matching where the reader collects
            // leftover bytes; its Length is read, so it must not be null.
            length += writer.Write(FileInfo.ExtraData, 0, FileInfo.ExtraData.Length);
            return length;
        }
        #endregion
    }
}
