/*
 * Parses and writes an IDB3 info chunk. The reading constructor seeks to the chunk and reads the
 * two version words. It rejects a major version above the one this code supports, keeps any
 * remaining bytes as ExtraData, marks the chunk done and restores the stream position. The other
 * constructor wraps existing info so that Serialize can write it.
 */
using System;
using System.IO;
using Quaneno.Core;
using Quaneno.Core.Files;
using Quaneno.Util;

namespace Quaneno.Audio.Idb3
{
    /// <summary>
    /// Reads and writes the info chunk of an IDB3 package: a 16-bit minor version, a 16-bit major
    /// version, then any further bytes as they are.
    /// </summary>
    internal class QuanenoRiffIdb3FileInfo : IRiffFormatSerializable
    {
        /// <summary>
        /// One exception instance serves every unexpected failure, so all of them surface with the
        /// same format message.
        /// </summary>
        private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno idb3 file format.");

        public Idb3FileInfo FileInfo { get; internal set; } = new Idb3FileInfo();

        internal QuanenoRiffIdb3FileInfo(BinaryReader reader, RiffChunk infoChunk)
        {
            try
            {
                // The caller's position is saved so the stream can be returned to it once the
                // chunk has been read.
                var position = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;
                FileInfo.FileFormatVersion.Minor = reader.ReadUInt16();
                FileInfo.FileFormatVersion.Major = reader.ReadUInt16();
                // Older packages (version 0) are read too; Idb3File upgrades them.
                if (FileInfo.FileFormatVersion.Major > FileInfo.Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.FileVersionNewer);
                }
                // For example, a 10-byte chunk leaves 6 bytes after the two version words, and
                // these become ExtraData. A 4-byte chunk leaves ExtraData at its default.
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
                // Version errors are thrown again with their code. Any other failure, such as
                // reading past the end of the stream, becomes the generic format exception.
                throw new FaultException<FileFormatErrorCode>(e.Code);
            }
            catch
            {
                throw ErrorMessageException;
            }
        }

        internal QuanenoRiffIdb3FileInfo(Idb3FileInfo fileInfo)
        {
            FileInfo = fileInfo;
        }

        public long Serialize(RiffFileWriter writer)
        {
            // Returns the total bytes written: 4 for the version words plus the extra data length.
            // ExtraData must not be null here.
            return 0L
                + writer.WriteValue16((ushort)FileInfo.FileFormatVersion.Minor)
                + writer.WriteValue16((ushort)FileInfo.FileFormatVersion.Major)
                + writer.Write(FileInfo.ExtraData, 0, FileInfo.ExtraData.Length);
        }
    }
}
