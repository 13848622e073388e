/*
 * Reads and writes the info chunk of an mnx file: a 16-bit minor version, then a 16-bit major
 * version, an SPI flash flag byte, two pitch bend flag bytes when minor is above 0, and raw
 * trailing bytes. The reading constructor seeks to the chunk, rejects a major version other than
 * FileInfo.Version.Major, and restores the stream position on success. Serialize writes all three
 * flags at the writer's position and returns the byte count.
 */
namespace Quaneno.Audio.Core
{
    using Quaneno.Core;
    using Quaneno.Core.Files;
    using Quaneno.Util;
    using System;
    using System.IO;
    using System.Linq;

    internal class QuanenoRiffMnxFileInfo : IRiffFormatSerializable
    {
        public MnxFileInfo FileInfo { get; internal set; } = new MnxFileInfo();

        private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno mnx encoded audioSource audio source format.");
        internal QuanenoRiffMnxFileInfo(BinaryReader reader, RiffChunk infoChunk)
        {
            try
            {
                long previousPosition = reader.BaseStream.Position;

                reader.BaseStream.Position = infoChunk.StreamPosition;

                FileInfo.FileFormatVersion.Minor = reader.ReadUInt16();
                FileInfo.FileFormatVersion.Major = reader.ReadUInt16();

                // Only the major number is checked; any minor is accepted.
                if (FileInfo.FileFormatVersion.Major > FileInfo.Version.Major) { throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.SourceTooNew); }
                if (FileInfo.FileFormatVersion.Major < FileInfo.Version.Major) { throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.SourceTooOld); }

                // The flash flag is present at every minor version; any nonzero byte reads as
                // true.
                FileInfo.IsSPIFlash = (reader.ReadByte() != 0 ? true : false);

                // Minor 0 chunks stop after the flash flag, which leaves both pitch bend flags at
                // their defaults.
                if (FileInfo.FileFormatVersion.Minor > 0)
                {
                    FileInfo.UsedPitchbend = (reader.ReadByte() != 0 ? true : false);
                    FileInfo.PitchBendFixedFactor = (reader.ReadByte() != 0 ? true : false);
                }

                // The remaining bytes up to the chunk's end become ExtraData.
                if (reader.BaseStream.Position < (infoChunk.StreamPosition + infoChunk.Length))
                {
                    FileInfo.ExtraData =
                        reader.ReadBytes((int)((infoChunk.StreamPosition + infoChunk.Length) - reader.BaseStream.Position));
                }

                infoChunk.EndChunk = true;
                // Restored only on success; after an exception the stream stays where reading
                // stopped.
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

        internal QuanenoRiffMnxFileInfo(MnxFileInfo fileInfo)
        {
            FileInfo = fileInfo;
        }

        public long Serialize(RiffFileWriter writer)
        {
            long Size = 0;

            Size += writer.WriteValue16((ushort)FileInfo.FileFormatVersion.Minor);
            Size += writer.WriteValue16((ushort)FileInfo.FileFormatVersion.Major);

            Size += writer.WriteValue8(FileInfo.IsSPIFlash);

            // The pitch bend bytes are written whatever the minor version is; with minor 0, the
            // reader collects them into ExtraData.
            Size += writer.WriteValue8(FileInfo.UsedPitchbend);
            Size += writer.WriteValue8(FileInfo.PitchBendFixedFactor);

            // ExtraData must be non-null here.
            Size += writer.Write(FileInfo.ExtraData, 0, FileInfo.ExtraData.Length);

            return Size;
        }
    }
}
