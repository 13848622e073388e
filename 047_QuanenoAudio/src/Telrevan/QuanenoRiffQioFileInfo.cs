/*
 * Reads and writes a qio file's info chunk as four 32-bit integers: major version, minor version,
 * sample count and byte rate. Reading rejects a major version that differs from
 * QioFileInfo.Version and reads the byte rate only when the minor version is above zero. Writing
 * always emits all four values.
 */
using System;
using System.IO;
using System.Linq;
using Quaneno.Core;
using Quaneno.Core.Files;
using Quaneno.Util;
using Version = Quaneno.Core.Version;

namespace Quaneno.Audio.Telrevan
{
    class QuanenoRiffQioFileInfo : IRiffFormatSerializable
    {
        readonly FormatException ErrorMessageException = new FormatException($"not a Quaneno qio format.");
        internal QioFileInfo FileInfo { get; set; } = new QioFileInfo();

        /// <summary>
        /// Reads from the chunk's stream offset and restores the reader's position afterwards. A
        /// newer major version raises NewAppNeeded, an older one NewFileNeeded, and any other error
        /// the format exception.
        /// </summary>
        internal QuanenoRiffQioFileInfo(BinaryReader reader, RiffChunk infoChunk)
        {
            try
            {
                long position = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;
                FileInfo.FileFormatVersion.Major = reader.ReadInt32();
                if (FileInfo.FileFormatVersion.Major > FileInfo.Version.Major)
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.NewAppNeeded);
                if (FileInfo.FileFormatVersion.Major < FileInfo.Version.Major)
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.NewFileNeeded);
                FileInfo.FileFormatVersion.Minor = reader.ReadInt32();
                FileInfo.SampleCount = reader.ReadInt32();
                if (FileInfo.FileFormatVersion.Minor > 0)
                    FileInfo.AverageBytesPerSecond = reader.ReadInt32();
                infoChunk.EndChunk = true;
                reader.BaseStream.Position = position;
            }
            catch (FaultException<FileFormatErrorCode> ex)
            {
                throw new FaultException<FileFormatErrorCode>(ex.Code);
            }
            catch (Exception)
            { 
                throw ErrorMessageException;
            }
            finally
            {
                if (new object[] { FileInfo.FileFormatVersion, FileInfo.SampleCount }.Any(obj => obj == null))
                    throw ErrorMessageException;
            }
        }

        internal QuanenoRiffQioFileInfo(QioFileInfo fileInfo)
        {
            FileInfo = fileInfo;
            return;
        }

        /// <summary>
        /// Returns the sum of the four WriteValue32 results.
        /// </summary>
        public long Serialize(RiffFileWriter writer)
        {
            return 0L +
                writer.WriteValue32(FileInfo.FileFormatVersion.Major) +
                writer.WriteValue32(FileInfo.FileFormatVersion.Minor) +
                writer.WriteValue32(FileInfo.SampleCount) +
                writer.WriteValue32(FileInfo.AverageBytesPerSecond);
        }
    }

    /// <summary>
    /// A new instance carries the current format version, 0.1, with zero sample count and byte
    /// rate.
    /// </summary>
    class QioFileInfo
    {
        public Version FileFormatVersion { get; private set; } = new Version(0, 0, 0, 0);
        public int SampleCount { get; internal set; }
        public int AverageBytesPerSecond { get; internal set; }

        /// <summary>
        /// The version this code reads and writes. A file passes only with major version 0.
        /// </summary>
        internal readonly Version Version = new Version(0, 1, 0, 0);

        public QioFileInfo()
        {
            Initialization();
        }

        void Initialization()
        {
            FileFormatVersion = new Version(Version.Major, Version.Minor, 0, 0);
            SampleCount = 0;
            AverageBytesPerSecond = 0;
        }
    }
}
