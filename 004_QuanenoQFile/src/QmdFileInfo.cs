/*
 * Reads and writes the version header of a qmd bundle's info chunk, which is two unsigned 16-bit
 * fields, Minor first, then Major. The reading constructor seeks to the chunk, checks Major
 * against this class's Version and then restores the reader's position. Serialize writes the same
 * two fields in the same order.
 */
using System.Linq;
using System.IO;
using Quaneno.Core;
using Quaneno.Core.Files;
using Quaneno.Util;

namespace Quaneno.QFile
{
    public class QmdFileInfo : AbstractMdFileInfo
    {
        private readonly System.FormatException ErrorMessageException = new System.FormatException("not a qmd file format.");

        private readonly Version Version = new Version(2, 0, 0, 0);

        public Version FormatVersion { get; private set; } = new Version(0, 0, 0, 0);

        public QmdFileInfo()
        {
            Initialization();
        }

        internal QmdFileInfo(BinaryReader reader, RiffChunk infoChunk):this()
        {
            try
            {
                var backupReaderPosition = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;
                FormatVersion.Minor = reader.ReadUInt16();
                FormatVersion.Major = reader.ReadUInt16();
                // A major above Version's is TooNew. TooOld applies only when the read major is at
                // least 2 and below Version's, so majors 0 and 1 pass this check.
                if (FormatVersion.Major > Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.TooNew);
                }
                else if (FormatVersion.Major >= 2 && FormatVersion.Major < Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.TooOld);
                }
                infoChunk.EndChunk = true;
                reader.BaseStream.Position = backupReaderPosition;
            }
            catch (FaultException<FileFormatErrorCode> f)
            {
                // Keeps version errors distinct; without this handler, the catch-all below would
                // replace them with the FormatException.
                throw new FaultException<FileFormatErrorCode>(f.Code);
            }
            catch
            {
                throw ErrorMessageException;
            }
            finally
            {
                if (new object[] { FormatVersion}.Any(obj => obj == null))
                {
                    throw ErrorMessageException;
                }
            }
        }

        private void Initialization()
        {
            FormatVersion = new Version(Version.Major, Version.Minor, 0, 0);
        }

        /// <summary>
        /// Mirrors the reading constructor: Minor then Major, 16 bits each.
        /// </summary>
        public override long Serialize(RiffFileWriter writer)
        {
            long size = 0;

            size += writer.WriteValue16((ushort)FormatVersion.Minor);
            size += writer.WriteValue16((ushort)FormatVersion.Major);

            return size;
        }
    }
}
