/*
 * Reads and writes the payload of a RIFF info chunk for the t5x audio format, which holds only a
 * 16-bit minor and major version followed by opaque trailing bytes. The reading constructor seeks
 * to the chunk, rejects any major version other than the one in FileInfo.Version, keeps the rest
 * of the chunk as ExtraData and restores the stream position. Serialize writes the same three
 * parts back in that order.
 */
using System;
using System.Linq;
using System.IO;
using Quaneno.Util;
using Quaneno.Core;
using Quaneno.Core.Files;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// RIFF 보이스의 INFO 정보를 가진다.
    /// </summary>
    internal class QuanenoRiffT5xFileInfo : IRiffFormatSerializable
    {
        /// <summary>
        /// 보이스 형식 버젼과 포멧에 대한 정보 
        /// </summary>
        public T5xFileInfo FileInfo { get; internal set; } = new T5xFileInfo();

        #region Constructor/Destructor

        /// <summary>
        /// 스트림으로 부터 형식의 정보를 생성한다.
        /// </summary>
        internal QuanenoRiffT5xFileInfo(BinaryReader reader, RiffChunk infoChunk)
        {
            try
            {
                var position = reader.BaseStream.Position;
                // The chunk is read from its own start wherever the reader was; the earlier
                // position is put back only after a successful parse.
                reader.BaseStream.Position = infoChunk.StreamPosition;
                FileInfo.FileFormatVersion.Minor = reader.ReadUInt16();
                FileInfo.FileFormatVersion.Major = reader.ReadUInt16();
                if (FileInfo.FileFormatVersion.Major > FileInfo.Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.FileVersionNewer);
                }
                if (FileInfo.FileFormatVersion.Major < FileInfo.Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.FileVersionOld);
                }
                // Everything after the 4 version bytes is treated as extra data: a chunk of length
                // 10 yields 6 bytes, and a chunk of length 4 leaves ExtraData untouched.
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
                // Version errors are raised again with the same code; any other failure, such as a
                // short stream, becomes the FormatException field.
                throw new FaultException<FileFormatErrorCode>(e.Code);
            }
            catch
            {
                throw ErrorMessageException;
            }
            finally
            {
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
        /// Built by a field initializer before the constructor body runs, so the catch and finally
        /// blocks can throw it.
        /// </summary>
        readonly FormatException ErrorMessageException = new FormatException(
            $"not a Quaneno t5x encoded audioSource audio source format.");

        /// <summary>
        /// Wraps an existing T5xFileInfo for writing through Serialize, without checking it.
        /// </summary>
        internal QuanenoRiffT5xFileInfo(T5xFileInfo fileInfo)
        {
            this.FileInfo = fileInfo;
        }

        #endregion

        #region Methods
        /// <summary> ChunkRecord DATA 쓰기 
        /// </summary>
        public long Serialize(RiffFileWriter writer)
        {
            // Returns the summed byte counts the writer reports: 4 for the version plus the length
            // of ExtraData, which must not be null.
            return 0L
            + writer.WriteValue16((ushort)FileInfo.FileFormatVersion.Minor)
            + writer.WriteValue16((ushort)FileInfo.FileFormatVersion.Major)
            + writer.Write(FileInfo.ExtraData, 0, FileInfo.ExtraData.Length);
        }
        #endregion
    }
}
