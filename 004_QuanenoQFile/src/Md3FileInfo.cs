/*
 * Carries the format version of an md3 file as the payload of its info chunk: an unsigned 16-bit
 * minor followed by an unsigned 16-bit major. The reading constructor reads both values from the
 * chunk start. It rejects a major that differs from the Version field with a VersionNewer or
 * VersionOlder fault, marks the chunk as consumed and restores the stream position. Serialize
 * writes the pair back in the same order.
 */
using System;
using System.Linq;
using Quaneno.Core;
using Quaneno.Core.Files;
using Quaneno.Util;
using Version = Quaneno.Core.Version;

namespace Quaneno.QFile
{
    public class Md3FileInfo : AbstractMdFileInfo
    {
        public Version FormatVersion { get; private set; } = new Version(0, 0, 0, 0);
        private readonly FormatException ErrorMessageException = new FormatException("not a md3 file format.");
        /// <summary>
        /// The version written and accepted by this code. New instances copy its major and minor.
        /// </summary>
        private readonly Version Version = new Version(0, 0, 0, 0);

        #region - constructor -

        public Md3FileInfo()
        {
            Initialization();
        }

        internal Md3FileInfo(System.IO.BinaryReader reader, RiffChunk infoChunk)
            : this()
        {
            try
            {
                var position = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;

                // Minor precedes major on disk, which matches the order used by Serialize.
                FormatVersion.Minor = reader.ReadUInt16();
                FormatVersion.Major = reader.ReadUInt16();

                if (FormatVersion.Major > Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.VersionNewer);
                }

                if (FormatVersion.Major < Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.VersionOlder);
                }

                infoChunk.EndChunk = true;
                reader.BaseStream.Position = position;
            }
            catch (FaultException<FileFormatErrorCode> ex)
            {
                // Version faults keep their code, and every other failure becomes the generic
                // format error.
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

        #endregion

        #region - methods -

        private void Initialization()
        {
            FormatVersion = new Version(Version.Major, Version.Minor, 0, 0);
        }

        public override long Serialize(RiffFileWriter writer)
        {
            var datasCount = 0L;

            // The ushort cast keeps only the low 16 bits, the same width the reader expects.
            datasCount += writer.WriteValue16((ushort)FormatVersion.Minor);
            datasCount += writer.WriteValue16((ushort)FormatVersion.Major);

            return datasCount;
        }

        #endregion
    }

    #region - class -

    /* Chunk List
	 * ver. - Binary
     */

    #endregion
}
