/*
 * Reads and writes the version header of a t9x file's info chunk, which is two unsigned 16-bit
 * values, Minor then Major. The reading constructor seeks to the chunk, rejects a major that
 * differs from this class's Version and then restores the reader's position.
 */
using System.Linq;
using System.IO;
using Quaneno.Core;
using Quaneno.Core.Files;
using Quaneno.Util;

namespace Quaneno.QFile
{
    public class T9xFileInfo : IRiffFormatSerializable
    {
        private readonly System.FormatException ErrorMessageException = new System.FormatException("not a t9x file format.");

        private readonly Version Version = new Version(0, 9, 0, 0);

        public Version FormatVersion { get; private set; } = new Version(0, 0, 0, 0);

        public T9xFileInfo()
        {
            Initialization();
        }

        internal T9xFileInfo(BinaryReader reader, RiffChunk infoChunk) : this()
        {
            try
            {
                var backupReaderPosition = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;
                FormatVersion.Minor = reader.ReadUInt16();
                FormatVersion.Major = reader.ReadUInt16();
                // Only Major is compared, so any Minor is accepted.
                if (FormatVersion.Major > Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.TooNew);
                }
                else if (FormatVersion.Major < Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.TooOld);
                }
                infoChunk.EndChunk = true;
                reader.BaseStream.Position = backupReaderPosition;
            }
            catch (FaultException<FileFormatErrorCode> f)
            {
                // Keeps version errors distinct; without it, the catch-all below would turn them
                // into the FormatException.
                throw new FaultException<FileFormatErrorCode>(f.Code);
            }
            catch
            {
                throw ErrorMessageException;
            }
            finally
            {
                // Runs on every exit; a throw here would replace an exception already leaving the
                // try.
                if (new object[] { FormatVersion }.Any(obj => obj == null))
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
        /// Writes this class's own Version rather than FormatVersion, so the output carries this
        /// class's version whatever was read or set.
        /// </summary>
        public long Serialize(RiffFileWriter writer)
        {
            long size = 0;

            size += writer.WriteValue16((ushort)Version.Minor);
            size += writer.WriteValue16((ushort)Version.Major);

            return size;
        }
    }
}
