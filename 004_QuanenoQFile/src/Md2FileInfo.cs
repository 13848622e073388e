/*
 * Header chunk of an md2 file, carrying only a format version. The reading constructor seeks the
 * shared BinaryReader to the chunk and reads UInt16 minor then UInt16 major. It rejects a foreign
 * major version with a fault code, sets EndChunk and restores the reader's position. Serialize
 * writes the same two 16-bit values back in that order.
 */
namespace Quaneno.QFile
{
    using Quaneno.Core;
    using Quaneno.Core.Files;
    using Quaneno.Util;

    using System;
    using System.IO;
    using System.Linq;

    public class Md2FileInfo : IRiffFormatSerializable
    {
        private readonly FormatException ErrorMessageException = new FormatException("not a md2 file format.");
        private readonly Quaneno.Core.Version Version = new Quaneno.Core.Version(0, 0, 0, 0);

        /// <summary>
        /// Version info.
        /// </summary>
        public Quaneno.Core.Version FormatVersion { get; private set; } = new Quaneno.Core.Version(0, 0, 0, 0);

        public Md2FileInfo()
        {
            Initialization();
        }

        internal Md2FileInfo(BinaryReader reader, RiffChunk infoChunk)
            : this()
        {
            try
            {
                var oldPosition = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;
                FormatVersion.Minor = reader.ReadUInt16();
                FormatVersion.Major = reader.ReadUInt16();

                // Only the major version is compared: a larger one gives FmtFaultBigVersion, a
                // smaller one gives FmtFaultSmallVersion, and any minor version is accepted.
                if (FormatVersion.Major > Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.FmtFaultBigVersion);
                }
                if (FormatVersion.Major < Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.FmtFaultSmallVersion);
                }

                infoChunk.EndChunk = true;

                reader.BaseStream.Position = oldPosition;
            }
            catch (FaultException<FileFormatErrorCode> ex)
            {
                // The fault code survives the rethrow, while any other read error, such as a chunk
                // shorter than 4 bytes, becomes the generic FormatException.
                throw new FaultException<FileFormatErrorCode>(ex.Code);
            }
            catch
            {
                throw ErrorMessageException;
            }
            finally
            {
                if (new object[] { FormatVersion }.Any(obj => obj == null))
                {
                    throw ErrorMessageException;
                }
            }
        }

        private void Initialization()
        {
            FormatVersion = new Quaneno.Core.Version(Version.Major, Version.Minor, 0, 0);
        }

        public long Serialize(RiffFileWriter writer)
        {
            long length = 0;

            // The casts keep only the low 16 bits, matching the UInt16 reads, so a minor version
            // of 65536 would be written as 0.
            length += writer.WriteValue16((ushort)FormatVersion.Minor);
            length += writer.WriteValue16((ushort)FormatVersion.Major);

            return length;
        }
    }
}
