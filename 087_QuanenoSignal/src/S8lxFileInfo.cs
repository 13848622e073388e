/*
 * Stores the s8lx format version and serializes it as the RIFF info chunk. Reading seeks to the
 * chunk and takes two 32-bit integers, minor and then major. It throws a version fault when the
 * major differs from the built-in Version, and returns the stream to its earlier position on
 * success. Serialize writes minor then major, matching that layout.
 */
using System;
using System.IO;
using System.Linq;
using Quaneno.Core;
using Quaneno.Core.Files;
using Quaneno.Util;

namespace Quaneno.Signal
{
    public class S8lxFileInfo : IRiffFormatSerializable
    {
        #region defnition field
        /// <summary>
        /// major version of s8lx file
        /// </summary>
        public int S8lxFileFormatMajorVer { get; internal set; }

        /// <summary>
        /// minor version of s8lx file
        /// </summary>
        public int S8lxFileFormatMinorVer { get; internal set; }

        #endregion


        private readonly FormatException ErrorMessageException = new FormatException(@"not a s8lx file format.");

        private readonly Quaneno.Core.Version Version = new Quaneno.Core.Version(0, 0, 0, 0);


        /// <summary>
        /// s8lx file information
        /// </summary>
        public S8lxFileInfo()
        {
            Initialization();
        }

        internal S8lxFileInfo(BinaryReader reader, RiffChunk infoChunk) :
            this()
        {
            try
            {
                // The original position is kept so that parsing this chunk does not disturb the
                // caller's walk of the shared reader.
                long orgPos = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;
                S8lxFileFormatMinorVer = reader.ReadInt32();
                S8lxFileFormatMajorVer = reader.ReadInt32();
                if (S8lxFileFormatMajorVer > Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.FILE_FORMAT_NEW);
                }
                else if (S8lxFileFormatMajorVer < Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.FILE_FORMAT_OLD);
                }

                infoChunk.EndChunk = true;
                reader.BaseStream.Position = orgPos;
            }
            catch (FaultException<FileFormatErrorCode> fex)
            {
                // The fault is re-thrown with its code intact. Every other exception, including a
                // truncated chunk, becomes the s8lx format error instead.
                throw new FaultException<FileFormatErrorCode>(fex.Code);
            }
            catch
            {
                throw ErrorMessageException;
            }
            finally
            {
                if (new object[] { S8lxFileFormatMinorVer, S8lxFileFormatMajorVer }.Any(obj => obj == null))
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
            S8lxFileFormatMajorVer = Version.Major;
            S8lxFileFormatMinorVer = Version.Minor;
        }

        /// <summary>
        /// return writer size
        /// </summary>
        /// <param name="writer">writer</param>
        /// <returns>write size</returns>
        public long Serialize(RiffFileWriter writer)
        {
            return S8lxFileInfoSerializer.Serialize(writer, this);
        }

        private static class S8lxFileInfoSerializer
        {
            public static int Serialize(RiffFileWriter writer, S8lxFileInfo fileData)
            {
                // The result is the total number of bytes written, summed from each WriteValue32.
                // Changing the order here would break reading, which expects minor before major.
                return 0
                        + writer.WriteValue32(fileData.S8lxFileFormatMinorVer)
                        + writer.WriteValue32(fileData.S8lxFileFormatMajorVer);
            }

        }
    }
}
