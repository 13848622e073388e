/*
 * Reads and writes the payload of a RIFF info chunk for the t2x audio format. The reading
 * constructor seeks to the chunk, decodes a version pair and rejects any file whose major version
 * differs from the one FileInfo holds. It then reads play time, tempo, encode format and one patch
 * byte per channel, keeps any leftover chunk bytes and restores the stream position. Serialize
 * writes the same fields in the same order, so an object that was read can be written back
 * unchanged.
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
    internal class QuanenoRiffT2xFileInfo : IRiffFormatSerializable
    {
        /// <summary>
        /// Starts as a fresh T2xFileInfo that the reading constructor fills field by field; the
        /// second constructor replaces it with the caller's object.
        /// </summary>
        public T2xFileInfo FileInfo { get; internal set; } = new T2xFileInfo();

        #region Constructor/Destructor

        internal QuanenoRiffT2xFileInfo(BinaryReader reader, RiffChunk infoChunk)
        {
            try
            {
                // Saved so the caller's read position can be put back once the chunk has been
                // parsed; a read that throws leaves the stream wherever it stopped.
                var position = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;
                FileInfo.FileFormatVersion.Minor = reader.ReadInt32();
                FileInfo.FileFormatVersion.Major = reader.ReadInt32();
                // Only the major number is compared and any minor number is accepted, so a 1.7
                // file loads when FileInfo.Version.Major is 1.
                if (FileInfo.FileFormatVersion.Major > FileInfo.Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.FileVersionNewer);
                }
                if (FileInfo.FileFormatVersion.Major < FileInfo.Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.FileVersionOld);
                }

                FileInfo.PlayTime = reader.ReadUInt32();
                FileInfo.Tempo = reader.ReadUInt16();
                FileInfo.EncodeFormat = reader.ReadInt32();
                FileInfo.ChannelCount = reader.ReadByte();
                // The patch loop runs ChannelCount times, at most 255 because the count is one
                // byte; each entry is first created as TransactionFactor when missing and then
                // overwritten with the decoded byte.
                for (byte i = 0; i < FileInfo.ChannelCount; i++)
                {
                    if (!FileInfo.EncodeNodePatch.ContainsKey(i))
                    {
                        FileInfo.EncodeNodePatch.Add(i, PatchSettingType.TransactionFactor);
                    }
                    FileInfo.EncodeNodePatch[i] = PatchSettingTypeConverter.Convert(reader.ReadByte());
                }

                // Bytes left between the parsed fields and the chunk end are kept in ExtraData so
                // Serialize can write them back; for example, a chunk at 100 with length 30 that
                // is parsed up to 120 stores 10 bytes.
                if (reader.BaseStream.Position < infoChunk.StreamPosition + infoChunk.Length)
                {
                    FileInfo.ExtraData = reader.ReadBytes(
                        (int)(infoChunk.StreamPosition + infoChunk.Length - reader.BaseStream.Position));
                }

                infoChunk.EndChunk = true;
                reader.BaseStream.Position = position;
            }
            catch (FaultException<FileFormatErrorCode> e)
            {
                // Version errors keep their error code but surface as a new exception; every other
                // failure, such as reading past the end of the stream, becomes the FormatException
                // field.
                throw new FaultException<FileFormatErrorCode>(e.Code);
            }
            catch
            {
                throw ErrorMessageException;
            }
            finally
            {
                // Runs on success and on failure; if it throws, its FormatException replaces any
                // exception already propagating.
                if (new object[]
                {
                    FileInfo.FileFormatVersion,
                }.Any(obj => obj == null))
                {
                    throw ErrorMessageException;
                }
            }

        }

        /// <summary>
        /// Instance field initializers run before the constructor body, so this exception already
        /// exists when the catch and finally blocks throw it.
        /// </summary>
        readonly FormatException ErrorMessageException = new FormatException(
            $"not a Quaneno t2x encoded audioSource audio source format.");

        private static class PatchSettingTypeConverter
        {
            private static readonly Dictionary<PatchSettingType, byte> COLLECTION =
                new Dictionary<PatchSettingType, byte>
                {
                    { PatchSettingType.TransactionFactor, 0 },
                    { PatchSettingType.ProviderFactor, 1 },
                    { PatchSettingType.StackFactor, 2 },
                };

            public static byte Convert(PatchSettingType factor)
            {
                // A factor missing from the table is written as the byte of TransactionFactor,
                // which is 0.
                return COLLECTION[COLLECTION.ContainsKey(factor) ? factor : PatchSettingType.TransactionFactor];
            }

            /// <summary>
            /// A byte that matches no entry makes FirstOrDefault return the enum's default value
            /// instead of throwing.
            /// </summary>
            public static PatchSettingType Convert(byte value)
            {
                return COLLECTION.Where(list => list.Value == value).Select(list => list.Key).FirstOrDefault();
            }
        }

        internal QuanenoRiffT2xFileInfo(T2xFileInfo fileInfo)
        {
            this.FileInfo = fileInfo;
        }

        #endregion

        #region Methods
        /// <summary> ChunkRecord DATA 쓰기 
        /// </summary>
        public long Serialize(RiffFileWriter writer)
        {
            // The total is the sum of what each writer call returns; the fixed fields take 19
            // bytes plus one per channel, so two channels with no extra data give 21.
            int length = 0;
            length += writer.WriteValue32(FileInfo.FileFormatVersion.Minor);
            length += writer.WriteValue32(FileInfo.FileFormatVersion.Major);
            length += writer.WriteValue32(FileInfo.PlayTime);
            length += writer.WriteValue16(FileInfo.Tempo);
            length += writer.WriteValue32(FileInfo.EncodeFormat);
            length += writer.WriteValue8(FileInfo.ChannelCount);
            for (byte i = 0; i < FileInfo.ChannelCount; i++)
            {
                // Channels with no map entry are written as TransactionFactor, so exactly
                // ChannelCount patch bytes follow the count byte, as the reader expects.
                length += writer.WriteValue8(FileInfo.EncodeNodePatch.ContainsKey(i)
                    ? PatchSettingTypeConverter.Convert(FileInfo.EncodeNodePatch[i])
                    : PatchSettingTypeConverter.Convert(PatchSettingType.TransactionFactor));
            }
            // ExtraData goes last, matching where the reader collects leftover bytes; its Length
            // is read, so it must not be null.
            length += writer.Write(FileInfo.ExtraData, 0, FileInfo.ExtraData.Length);
            return length;
        }
        #endregion
    }
}
