/*
 * Holds the PDX information block: format version, a mode flag, the sample period and the channel
 * count. It reads and writes this block in one fixed field order inside a RIFF chunk. Only files
 * whose major version matches the built-in major of 0 are accepted. The sample period is stored as
 * length-prefixed UTF-8 text, not as a binary double.
 */
using Quaneno.Core;
using Quaneno.Core.Files;
using Quaneno.Util;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Quaneno.Signal
{
    public class PdxFileInfo : IRiffFormatSerializable
    {
        #region Variable
        public ushort PdxFileFormatMajorVer { get; internal set; }
        public ushort PdxFileFormatMinorVer { get; internal set; }
        public bool Mode { get; set; }
        public double SamplePeriod { get; set; }
        public uint ChannelCount { get; set; }

        private readonly FormatException ErrorMessageException = new FormatException($"not a pdx file format.");
        /// <summary>
        /// The major number here decides which stored versions load. Only a stored major of 0
        /// passes the checks in the reading constructor.
        /// </summary>
        private readonly Quaneno.Core.Version Version = new Quaneno.Core.Version(0, 0, 0, 0);
        #endregion

        #region Initial Function
        public PdxFileInfo()
        {
            PdxFileFormatMajorVer = (ushort)Version.Major;
            PdxFileFormatMinorVer = (ushort)Version.Minor;
        }
        /// <summary>
        /// The read order is minor, major, mode, sample period, channel count, matching the order
        /// that Serialize writes.
        /// </summary>
        internal PdxFileInfo(BinaryReader reader, RiffChunk infoChunk) : this()
        {
            try
            {
                // The caller's stream position is saved here and put back after parsing, once the
                // chunk has been marked as consumed.
                var position = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;

                PdxFileFormatMinorVer = reader.ReadUInt16();
                PdxFileFormatMajorVer = reader.ReadUInt16();
                if (PdxFileFormatMajorVer > Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.FILE_FORMAT_NEW);
                }
                if (PdxFileFormatMajorVer < Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.FILE_FORMAT_OLD);
                }
                // Any non-zero byte means true, but the serializer writes the flag through
                // WriteValue8.
                Mode = reader.ReadByte() != 0;
                // The period is read as text and parsed culture-independently, accepting either
                // a comma or a dot as the decimal separator.
                SamplePeriod = Convert.ToDouble(ReadString(reader).Replace(',', '.'), CultureInfo.InvariantCulture);
                ChannelCount = reader.ReadUInt32();
                infoChunk.EndChunk = true;
                reader.BaseStream.Position = position;
            }
            catch (FaultException<FileFormatErrorCode> ex)
            {
                // Version faults keep their code. Any other failure, such as a short read or
                // unparsable period text, becomes the format exception.
                throw new FaultException<FileFormatErrorCode>(ex.Code);
            }
            catch
            {
                throw ErrorMessageException;
            }
            finally
            {
                if (new object[] { PdxFileFormatMajorVer, PdxFileFormatMinorVer }.Any(obj => obj == null))
                    throw ErrorMessageException;
            }
        }
        #endregion

        #region Functions
        /// <summary>
        /// The text is stored as a 32-bit byte count followed by that many UTF-8 bytes. For
        /// example, "0.5" is stored with a count of 3.
        /// </summary>
        static string ReadString(BinaryReader reader)
        {
            int length = reader.ReadInt32();
            return UTF8Encoding.UTF8.GetString(reader.ReadBytes(length));
        }
        public long Serialize(RiffFileWriter writer) { return PdxFileInfoSerializer.Serialize(writer, this); }
        private static class PdxFileInfoSerializer
        {
            public static int Serialize(RiffFileWriter writer, PdxFileInfo fileData)
            {
                // Accumulates the values returned by each write and returns their sum.
                var key = 0;
                key += writer.WriteValue16(fileData.PdxFileFormatMinorVer);
                key += writer.WriteValue16(fileData.PdxFileFormatMajorVer);
                key += writer.WriteValue8(fileData.Mode);
                // Written with the invariant culture's number format, independent of the current
                // culture.
                key += WriteString(writer, string.Format(CultureInfo.InvariantCulture, "{0}", fileData.SamplePeriod));
                key += writer.WriteValue32(fileData.ChannelCount);
                return key;
            }
            static int WriteString(RiffFileWriter writer, string text)
            {
                // The prefix is the UTF-8 byte count, which is what ReadString consumes before
                // decoding.
                return writer.WriteValue32(UTF8Encoding.UTF8.GetBytes(text).Length) + writer.WriteText(text);
            }
        }
        #endregion
    }
}
