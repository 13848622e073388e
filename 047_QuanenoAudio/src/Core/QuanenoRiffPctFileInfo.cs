/*
 * Reads and writes the info chunk of a pct file: a 16-bit minor version, then a 16-bit major
 * version, a 32-bit sample rate, and raw trailing bytes. The reading constructor seeks to the
 * chunk, rejects a major version other than FileInfo.Version.Major, fills SamplesPerSecond and
 * ExtraData, and restores the stream position on success. Serialize writes the same fields in the
 * same order and returns the byte count.
 */
namespace Quaneno.Audio.Core
{
    using Quaneno.Core;
    using Quaneno.Core.Files;
    using Quaneno.Util;
    using System;
    using System.IO;
    using System.Linq;

    internal class QuanenoRiffPctFileInfo : IRiffFormatSerializable
    {
        public PctFileInfo FileInfo { get; internal set; } = new PctFileInfo();

        private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno pct encoded audioSource audio source format.");
        internal QuanenoRiffPctFileInfo(BinaryReader reader, RiffChunk infoChunk)
        {
            try
            {
                long previousPosition = reader.BaseStream.Position;

                reader.BaseStream.Position = infoChunk.StreamPosition;

                FileInfo.FileFormatVersion.Minor = reader.ReadUInt16();
                FileInfo.FileFormatVersion.Major = reader.ReadUInt16();

                // Only the major version must match; the minor version is kept as read.
                if (FileInfo.FileFormatVersion.Major > FileInfo.Version.Major) { throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.SourceTooNew); }
                if (FileInfo.FileFormatVersion.Major < FileInfo.Version.Major) { throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.SourceTooOld); }

                // The sample rate follows the version directly as a signed 32-bit value, for
                // example 16000.
                FileInfo.SamplesPerSecond = (int)reader.ReadInt32();

                // Bytes after the sample rate up to the chunk's end are kept raw in ExtraData.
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
                // Version faults are rethrown with their code; every other failure becomes the
                // format error.
                throw new FaultException<FileFormatErrorCode>(exception.Code);
            }
            catch
            {
                throw this.ErrorMessageException;
            }
            finally
            {
                // If FileFormatVersion or SamplesPerSecond is null, the format error is thrown
                // from finally, replacing any return or exception.
                if (new Object[] {
                        FileInfo.FileFormatVersion,
                        FileInfo.SamplesPerSecond
                    }.Any(obj => obj == null))
                {
                    throw this.ErrorMessageException;
                }
            }
        }

        internal QuanenoRiffPctFileInfo(PctFileInfo fileInfo)
        {
            FileInfo = fileInfo;
        }

        public long Serialize(RiffFileWriter writer)
        {
            long Size = 0;

            Size += writer.WriteValue16((ushort)FileInfo.FileFormatVersion.Minor);
            Size += writer.WriteValue16((ushort)FileInfo.FileFormatVersion.Major);

            // Written after the version, in the position the reader expects; ExtraData must be
            // non-null.
            Size += writer.WriteValue32(FileInfo.SamplesPerSecond);
            
            Size += writer.Write(FileInfo.ExtraData, 0, FileInfo.ExtraData.Length);

            return Size;
        }
    }
}
