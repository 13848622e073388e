/*
 * Reads and writes the info chunk of an m6x file: a 16-bit minor version, then a 16-bit major
 * version, then flag bytes whose presence depends on the minor version, then raw extra bytes. The
 * reading constructor seeks to the chunk, rejects a major version other than
 * FileInfo.Version.Major, and keeps whatever remains as ExtraData. It restores the stream position
 * only on success. Serialize writes the fields in the same order at the writer's position and
 * returns their byte count.
 */
namespace Quaneno.Audio.Core
{
    using Quaneno.Core;
    using Quaneno.Core.Files;
    using Quaneno.Util;
    using System;
    using System.IO;
    using System.Linq;

    internal class QuanenoRiffM6xFileInfo : IRiffFormatSerializable
    {
        public M6xFileInfo FileInfo { get; internal set; } = new M6xFileInfo();

        private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno m6x encoded audioSource audio source format.");
        internal QuanenoRiffM6xFileInfo(BinaryReader reader, RiffChunk infoChunk)
        {
            try
            {
                long previousPosition = reader.BaseStream.Position;

                reader.BaseStream.Position = infoChunk.StreamPosition;

                FileInfo.FileFormatVersion.Minor = reader.ReadUInt16();
                FileInfo.FileFormatVersion.Major = reader.ReadUInt16();

                // Only the major number is checked against the supported version.
                if (FileInfo.FileFormatVersion.Major > FileInfo.Version.Major) { throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.SourceTooNew); }
                if (FileInfo.FileFormatVersion.Major < FileInfo.Version.Major) { throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.SourceTooOld); }

                // Minor 1 adds the SPI flash byte, and minor 2 or higher also adds the code-size
                // byte; for example, minor 1 reads one flag and leaves CodeSizeOptimization at its
                // default.
                if (FileInfo.FileFormatVersion.Minor > 0)
                {
                    FileInfo.IsSPIFlash = (reader.ReadByte() != 0 ? true : false);
                }
                if (FileInfo.FileFormatVersion.Minor > 1)
                {
                    FileInfo.CodeSizeOptimization = (reader.ReadByte() != 0 ? true : false);
                }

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
                throw new FaultException<FileFormatErrorCode>(exception.Code);
            }
            catch
            {
                throw this.ErrorMessageException;
            }
            finally
            {
                // Runs on every exit: a null FileFormatVersion throws the format error, which
                // replaces a normal return or a pending exception.
                if (new Object[] {
                        FileInfo.FileFormatVersion
                    }.Any(obj => obj == null))
                {
                    throw this.ErrorMessageException;
                }
            }
        }

        internal QuanenoRiffM6xFileInfo(M6xFileInfo fileInfo)
        {
            FileInfo = fileInfo;
        }

        public long Serialize(RiffFileWriter writer)
        {
            long Size = 0;

            // Minor is written as stored, while both flag bytes follow it unconditionally; a
            // reader that sees minor 0 or 1 leaves the unread flag bytes in ExtraData.
            Size += writer.WriteValue16((ushort)FileInfo.FileFormatVersion.Minor);
            Size += writer.WriteValue16((ushort)FileInfo.FileFormatVersion.Major);

            Size += writer.WriteValue8(FileInfo.IsSPIFlash);
            Size += writer.WriteValue8(FileInfo.CodeSizeOptimization);

            // ExtraData must be non-null here.
            Size += writer.Write(FileInfo.ExtraData, 0, FileInfo.ExtraData.Length);

            return Size;
        }
    }
}
