/*
 * Reads and writes the version header of a t8x file's info chunk, which is Minor then Major, each
 * an unsigned 16-bit value. The reading constructor seeks to the chunk, rejects a major that
 * differs from this class's Version and then restores the reader's position. The Minor it reads is
 * what T8xFileReader passes on to choose the GUI-info layout.
 */
using System.Linq;
using System.IO;
using Quaneno.Core;
using Quaneno.Core.Files;
using Quaneno.Util;

namespace Quaneno.QFile
{
    public class T8xFileInfo : IRiffFormatSerializable
    {
        private readonly System.FormatException ErrorMessageException = new System.FormatException("not a t8x file format.");

        private readonly Version Version = new Version(0, 2, 0, 0);

        public Version FormatVersion { get; private set; } = new Version(0, 0, 0, 0);

        /// <summary>
        /// FormatVersion becomes a new object built from Version's Major and Minor, so later
        /// changes to it leave Version untouched.
        /// </summary>
        public T8xFileInfo()
        {
            Initialization();
        }

        internal T8xFileInfo(BinaryReader reader, RiffChunk infoChunk) : this()
        {
            try
            {
                var backupReaderPosition = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;
                FormatVersion.Minor = reader.ReadUInt16();
                FormatVersion.Major = reader.ReadUInt16();
                // Only Major is compared, so any Minor passes, including the file version the GUI
                // data depends on.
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
                // Keeps TooNew and TooOld apart from the catch-all below, which would otherwise
                // replace them with the FormatException.
                throw new FaultException<FileFormatErrorCode>(f.Code);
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
            FormatVersion = new Version(Version.Major, Version.Minor, 0, 0);
        }

        public long Serialize(RiffFileWriter writer)
        {
            long size = 0;

            size += writer.WriteValue16((ushort)FormatVersion.Minor);
            size += writer.WriteValue16((ushort)FormatVersion.Major);

            return size;
        }
    }
}
