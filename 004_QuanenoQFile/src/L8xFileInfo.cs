/*
 * Carries the format version of an l8x file as the payload of its info chunk: a 32-bit minor
 * followed by a 32-bit major. The reading constructor reads both values from the start of the
 * chunk. A major that differs from the one in the Version field is rejected with a VersionNewer or
 * VersionOlder fault. On success it marks the chunk as fully consumed and restores the stream
 * position. Serialize writes the two values back in the same order.
 */
using System;
using System.Linq;
using Quaneno.Core;
using Quaneno.Core.Files;
using Quaneno.Util;
using Version = Quaneno.Core.Version;

namespace Quaneno.QFile
{
    public class L8xFileInfo : IRiffFormatSerializable
    {
        public Version FormatVersion { get; private set; } = new Version(0, 0, 0, 0);

        private readonly FormatException ErrorMessageException = new FormatException("not a l8x file format.");
        /// <summary>
        /// The version this code writes and accepts. A new instance copies its major and minor from
        /// here.
        /// </summary>
        private readonly Version Version = new Version(0, 0, 0, 0);

        #region - constructor -

        public L8xFileInfo()
        {
            Initialization();
        }

        internal L8xFileInfo(System.IO.BinaryReader reader, RiffChunk infoChunk)
            : this()
        {
            try
            {
                var position = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;

                // Minor precedes major on disk. Serialize keeps the same order, so a file written
                // here reads back unchanged.
                FormatVersion.Minor = reader.ReadInt32();
                FormatVersion.Major = reader.ReadInt32();

                // Only the major has to match. Any minor is accepted.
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
                // Version faults are rethrown with their code kept, while every other exception
                // becomes the generic format error.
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

        public long Serialize(RiffFileWriter writer)
        {
            var datasCount = 0L;

            datasCount += writer.WriteValue32(FormatVersion.Minor);
            datasCount += writer.WriteValue32(FormatVersion.Major);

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
