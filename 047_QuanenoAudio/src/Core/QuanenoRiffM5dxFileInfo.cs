/*
 * Reads and writes the info chunk of an m5px file: a 16-bit minor version, then a 16-bit major
 * version, an SPI flash flag byte that is present when minor is above 0, and raw trailing bytes.
 * The reading constructor seeks to the chunk, rejects any major version other than the supported
 * one, and restores the stream position on success. Serialize writes the same fields at the
 * writer's position and returns their byte count.
 */
namespace Quaneno.Audio.Core
{
    using Quaneno.Core;
    using Quaneno.Core.Files;
    using Quaneno.Util;
    using System;
    using System.IO;
    using System.Linq;

    internal class QuanenoRiffM5dxFileInfo : IRiffFormatSerializable
    {
        public M5pxFileInfo FileInfo { get; internal set; } = new M5pxFileInfo();

        private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno m5px encoded audioSource audio source format.");
        internal QuanenoRiffM5dxFileInfo(BinaryReader reader, RiffChunk infoChunk)
        {
            try
            {
                long previousPosition = reader.BaseStream.Position;

                reader.BaseStream.Position = infoChunk.StreamPosition;

                // The minor version comes before the major version in the chunk.
                FileInfo.FileFormatVersion.Minor = reader.ReadUInt16();
                FileInfo.FileFormatVersion.Major = reader.ReadUInt16();

                // Only the major number has to match FileInfo.Version.Major; any minor is
                // accepted.
                if (FileInfo.FileFormatVersion.Major > FileInfo.Version.Major) { throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.SourceTooNew); }
                if (FileInfo.FileFormatVersion.Major < FileInfo.Version.Major) { throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.SourceTooOld); }

                if (FileInfo.FileFormatVersion.Minor > 0)
                {
                    // Minor 0 chunks have no flag byte, which leaves IsSPIFlash at its default.
                    FileInfo.IsSPIFlash = (reader.ReadByte() != 0 ? true : false);
                }

                if (reader.BaseStream.Position < (infoChunk.StreamPosition + infoChunk.Length))
                {
                    FileInfo.ExtraData =
                        reader.ReadBytes((int)((infoChunk.StreamPosition + infoChunk.Length) - reader.BaseStream.Position));
                }

                infoChunk.EndChunk = true;
                // The position is restored only on success; an exception leaves the stream where
                // reading stopped.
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
                if (new Object[] {
                        FileInfo.FileFormatVersion
                    }.Any(obj => obj == null))
                {
                    throw this.ErrorMessageException;
                }
            }
        }

        internal QuanenoRiffM5dxFileInfo(M5pxFileInfo fileInfo)
        {
            FileInfo = fileInfo;
        }

        public long Serialize(RiffFileWriter writer)
        {
            long Size = 0;

            // Minor is written as at least 1 because the flag byte is always written, and the
            // reader reads it only when minor is above 0; a minor of 0 goes out as 1.
            Size += writer.WriteValue16((ushort)Math.Max(FileInfo.FileFormatVersion.Minor, 1));
            Size += writer.WriteValue16((ushort)FileInfo.FileFormatVersion.Major);

            Size += writer.WriteValue8(FileInfo.IsSPIFlash);

            // ExtraData must be non-null; it is read back as whatever follows the flag up to the
            // chunk's end.
            Size += writer.Write(FileInfo.ExtraData, 0, FileInfo.ExtraData.Length);

            return Size;
        }
    }
}
