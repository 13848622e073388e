/*
 * Holds the vix settings block and converts it to and from bytes. The reading constructor seeks to
 * the info chunk, checks the major format version against the built-in one, and reads the fields
 * in a fixed order. Serialize writes the fields back in that same order through RiffFileWriter. A
 * version mismatch surfaces as a FaultException carrying a FileFormatErrorCode; any other read
 * error surfaces as a FormatException.
 */
using System;
using System.IO;
using System.Linq;
using Quaneno.Core;
using Quaneno.Core.Files;
using Quaneno.Util;

namespace Quaneno.Signal
{
    /// <summary>
    /// vix file infomation.
    /// </summary>
    public class VixFileInfo : IRiffFormatSerializable
    {
        /// <summary>
        /// vix file format major ver(format number).
        /// </summary>
        public ushort VixFileFormatMajorVer { get; internal set; }

        /// <summary>
        /// vix file format minor ver(format number). 
        /// </summary>
        public ushort VixFileFormatMinorVer { get; internal set; }

        /// <summary>
        /// vix file frame rate.
        /// </summary>
        public double FrameRate { get; set; }

        /// <summary>
        /// vix file time base.
        /// </summary>
        public double TimeBase { get; set; }

        /// <summary>
        /// vix file invert data flag. 
        /// </summary>
        public bool Invert { get; set; } = default;

        /// <summary>
        /// vix file reverse data flag. 
        /// </summary>
        public bool Reverse { get; set; } = default;

        /// <summary>
        /// vix file period flag.
        /// </summary>
        public bool Period { get; set; } = default;

        /// <summary>
        /// vix file extension flag.
        /// </summary>
        public bool Extension { get; set; } = default;

        private readonly FormatException ErrorMessageException
            = new FormatException("not a vix file format.");

        /// <summary>
        /// Files whose major version differs from this one are refused; the minor version only
        /// decides which optional trailing fields are present.
        /// </summary>
        private readonly Quaneno.Core.Version Version = new Quaneno.Core.Version(0, 1, 0, 0);

        public VixFileInfo()
        {
            VixFileFormatMajorVer = (ushort)Version.Major; // 0
            VixFileFormatMinorVer = (ushort)Version.Minor; // 1
        }

        internal VixFileInfo(
            BinaryReader reader,
            RiffChunk infoChunk) : this()
        {
            try
            {
                // The stream position is saved and then restored after a successful read, so a
                // caller walking the chunks is not moved.
                var temp = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;

                // On disk the minor version comes before the major version, and Serialize writes
                // them in the same order.
                VixFileFormatMinorVer = reader.ReadUInt16();
                VixFileFormatMajorVer = reader.ReadUInt16();

                // Only the major number is compared, so a file at version 0.5 is read, while a
                // file at 1.0 gives FILE_FORMAT_NEW.
                if (VixFileFormatMajorVer > Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.FILE_FORMAT_NEW);
                }
                else if (VixFileFormatMajorVer < Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.FILE_FORMAT_OLD);
                }

                // Each string is length-prefixed, and a comma is replaced by a dot before
                // invariant parsing, so "25,5" reads as 25.5.
                FrameRate = Convert.ToDouble(ReadString(reader).Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                TimeBase = Convert.ToDouble(ReadString(reader).Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                // Each flag is a single byte, and any nonzero byte counts as true.
                Invert = reader.ReadByte() != 0;
                Reverse = reader.ReadByte() != 0;
                Period = reader.ReadByte() != 0;
                // The Extension byte exists only from minor version 1 on; for minor version 0 it
                // is not read and stays false.
                if (VixFileFormatMinorVer >= 1)
                {
                    Extension = reader.ReadByte() != 0;
                }

                infoChunk.EndChunk = true;

                reader.BaseStream.Position = temp;
            }
            catch (FaultException<FileFormatErrorCode> fe)
            {
                throw new FaultException<FileFormatErrorCode>(fe.Code);
            }
            catch
            {
                throw ErrorMessageException;
            }
            finally
            {
                if (new object[] { VixFileFormatMinorVer, VixFileFormatMajorVer }.Any(obj => obj == null))
                {
                    throw ErrorMessageException;
                }
            }
        }

        /// <summary>
        /// The layout is a 32-bit byte count followed by that many UTF-8 bytes.
        /// </summary>
        private static string ReadString(BinaryReader reader)
        {
            int byteCount = reader.ReadInt32();
            return System.Text.Encoding.UTF8.GetString(reader.ReadBytes(byteCount));
        }

        public long Serialize(RiffFileWriter writer) => VixFileInfoSerializer.Serialize(writer, this);

        private static class VixFileInfoSerializer
        {
            /// <summary>
            /// Returns the sum of the byte counts reported by each write. Extension is always
            /// written, and a reader expects it for minor version 1 or higher.
            /// </summary>
            public static int Serialize(
                RiffFileWriter writer,
                VixFileInfo fileData) =>
                0 +
                writer.WriteValue16(fileData.VixFileFormatMinorVer) +
                writer.WriteValue16(fileData.VixFileFormatMajorVer) +
                WriteString(writer, fileData.FrameRate.ToString(System.Globalization.CultureInfo.InvariantCulture)) +
                WriteString(writer, fileData.TimeBase.ToString(System.Globalization.CultureInfo.InvariantCulture)) +
                writer.WriteValue8(fileData.Invert) +
                writer.WriteValue8(fileData.Reverse) +
                writer.WriteValue8(fileData.Period) +
                writer.WriteValue8(fileData.Extension);

            /// <summary>
            /// The prefix counts UTF-8 bytes, not characters, which is the count ReadString
            /// consumes.
            /// </summary>
            private static int WriteString(RiffFileWriter writer, string text)
            {
                return writer.WriteValue32(System.Text.Encoding.UTF8.GetBytes(text).Length) + writer.WriteText(text);
            }
        }
    }
}
