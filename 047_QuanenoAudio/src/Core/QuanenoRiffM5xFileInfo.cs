/*
 * Reads and writes the info chunk of an m5x file, which holds only a 16-bit minor version, then a
 * 16-bit major version, followed by raw extra bytes. The reading constructor seeks to the chunk
 * and rejects a major version other than FileInfo.Version.Major with a SourceTooNew or
 * SourceTooOld fault. It keeps the rest as ExtraData and restores the stream position on success.
 * Any other failure becomes this class's FormatException.
 */
namespace Quaneno.Audio.Core
{
    using Quaneno.Core;
    using Quaneno.Core.Files;
    using Quaneno.Util;
    using System;
    using System.IO;
    using System.Linq;

    internal class QuanenoRiffM5xFileInfo : IRiffFormatSerializable
    {
        public M5xFileInfo FileInfo { get; internal set; } = new M5xFileInfo();

        private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno m5x encoded audioSource audio source format.");
        internal QuanenoRiffM5xFileInfo(BinaryReader reader, RiffChunk infoChunk)
        {
            try
            {
                // Restored only if reading succeeds; after an exception the stream stays where
                // reading stopped.
                long previousPosition = reader.BaseStream.Position;

                reader.BaseStream.Position = infoChunk.StreamPosition;

                FileInfo.FileFormatVersion.Minor = reader.ReadUInt16();
                FileInfo.FileFormatVersion.Major = reader.ReadUInt16();

                if (FileInfo.FileFormatVersion.Major > FileInfo.Version.Major) { throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.SourceTooNew); }
                if (FileInfo.FileFormatVersion.Major < FileInfo.Version.Major) { throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.SourceTooOld); }

                // Bytes left before the chunk's end become ExtraData; with none left, ExtraData
                // keeps its default.
                if (reader.BaseStream.Position < (infoChunk.StreamPosition + infoChunk.Length))
                {
                    FileInfo.ExtraData =
                        reader.ReadBytes((int)((infoChunk.StreamPosition + infoChunk.Length) - reader.BaseStream.Position));
                }

                infoChunk.EndChunk = true;
                reader.BaseStream.Position = previousPosition;
            }
            catch (FaultException<FileFormatErrorCode> exception)
            {
                // A new fault with the same code is thrown, while any other exception turns into
                // the format error below.
                throw new FaultException<FileFormatErrorCode>(exception.Code);
            }
            catch
            {
                throw this.ErrorMessageException;
            }
            finally
            {
                if (new Object[] {
                        FileInfo.FileFormatVersion
                    }.Any(obj => obj == null))
                {
                    throw this.ErrorMessageException;
                }
            }
        }

        internal QuanenoRiffM5xFileInfo(M5xFileInfo fileInfo)
        {
            FileInfo = fileInfo;
        }

        public long Serialize(RiffFileWriter writer)
        {
            long Size = 0;

            // Uses the same minor-then-major order as the reader; ExtraData must be non-null.
            Size += writer.WriteValue16((ushort)FileInfo.FileFormatVersion.Minor);
            Size += writer.WriteValue16((ushort)FileInfo.FileFormatVersion.Major);
            
            Size += writer.Write(FileInfo.ExtraData, 0, FileInfo.ExtraData.Length);

            return Size;
        }
    }
}
