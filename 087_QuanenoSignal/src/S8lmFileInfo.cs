/*
 * Holds the s8lm format version and moves it to and from the info chunk of a RIFF file. The
 * reading constructor seeks to the chunk, reads minor and then major as 32-bit integers, and
 * rejects any major that differs from the built-in Version. On success it marks the chunk ended
 * and restores the stream position. The serializer writes the same two fields in the same order,
 * so a written chunk reads back unchanged.
 */
using System;
using System.IO;
using System.Linq;
using Quaneno.Core;
using Quaneno.Core.Files;
using Quaneno.Util;

namespace Quaneno.Signal
{
    public class S8lmFileInfo : IRiffFormatSerializable
    {
        #region defnition field
        /// <summary>
        /// major version of s8lm file
        /// </summary>
        public int S8lmFileFormatMajorVer { get; internal set; }

        /// <summary>
        /// minor version of s8lm file
        /// </summary>
        public int S8lmFileFormatMinorVer { get; internal set; }

        #endregion


        private readonly FormatException ErrorMessageException = new FormatException(@"not a s8lm file format.");

        /// <summary>
        /// The built-in version is 0.0.0.0. New instances therefore get major 0 and minor 0, and a
        /// read chunk passes only when its major is 0; for example, a stored major of 1 throws
        /// FILE_FORMAT_NEW. The minor value is never checked.
        /// </summary>
        private readonly Quaneno.Core.Version Version = new Quaneno.Core.Version(0, 0, 0, 0);


        /// <summary>
        /// s8lm file information
        /// </summary>
        public S8lmFileInfo()
        {
            Initialization();
        }

        internal S8lmFileInfo(BinaryReader reader, RiffChunk infoChunk) :
            this()
        {
            try
            {
                // The position is saved first so the shared reader sits where the caller left it
                // once the chunk is parsed.
                long orgPos = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;
                S8lmFileFormatMinorVer = reader.ReadInt32();
                S8lmFileFormatMajorVer = reader.ReadInt32();
                // Only the major version is compared; a newer major gives FILE_FORMAT_NEW, an older
                // one FILE_FORMAT_OLD.
                if (S8lmFileFormatMajorVer > Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.FILE_FORMAT_NEW);
                }
                else if (S8lmFileFormatMajorVer < Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.FILE_FORMAT_OLD);
                }

                infoChunk.EndChunk = true;
                reader.BaseStream.Position = orgPos;
            }
            catch (FaultException<FileFormatErrorCode> fex)
            {
                // The fault is re-raised with the same code so version faults stay distinguishable
                // from the generic format error below. That error covers any other read failure,
                // such as reading past the end of the stream.
                throw new FaultException<FileFormatErrorCode>(fex.Code);
            }
            catch
            {
                throw ErrorMessageException;
            }
            finally
            {
                if (new object[] { S8lmFileFormatMinorVer, S8lmFileFormatMinorVer }.Any(obj => obj == null))
                {
                    throw ErrorMessageException;
                }

            }
        }


        /// <summary>
        /// Initialization
        /// </summary>
        private void Initialization()
        {
            S8lmFileFormatMajorVer = Version.Major;
            S8lmFileFormatMinorVer = Version.Minor;
        }

        /// <summary>
        /// return writer size
        /// </summary>
        /// <param name="writer">writer</param>
        /// <returns>write size</returns>
        public long Serialize(RiffFileWriter writer)
        {
            return S8lmFileInfoSerializer.Serialize(writer, this);
        }

        private static class S8lmFileInfoSerializer
        {
            public static int Serialize(RiffFileWriter writer, S8lmFileInfo fileData)
            {
                // Returns the sum of the byte counts reported by each write, which Serialize
                // widens to long. The write order must mirror the reading constructor: minor
                // first, then major.
                return 0
                        + writer.WriteValue32(fileData.S8lmFileFormatMinorVer)
                        + writer.WriteValue32(fileData.S8lmFileFormatMajorVer);
            }

        }
    }
}
