/*
 * Reads and writes the VDX info chunk: minor then major version as UInt16, then frame rate and
 * time base as UTF-8 text with an Int32 byte-length prefix. After them comes one byte each for
 * Invert, Reverse, Period and Extension, with nonzero meaning true. Only the major version is
 * checked against the supported one. The reader takes the Extension byte only when the stored
 * minor version is at least 1, while the serializer always writes it.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Quaneno.Core;
using static Quaneno.Signal.VdxFileInfo;

namespace Quaneno.Signal
{
    public class VdxFileInfo : IRiffFormatSerializable
    {
        private readonly FormatException ErrorMessageException = new FormatException("not a vdx file format.");
        /// <summary>
        /// Its Major decides whether a file is accepted. Its Minor is what a new object writes,
        /// which decides whether a later read expects the Extension byte.
        /// </summary>
        private readonly Quaneno.Core.Version Version = new Quaneno.Core.Version(0x0000, 0x0001, 0x00000000, 0x00000000);

        public ushort VdxFileFormatMajorVer { get; internal set; }
        public ushort VdxFileFormatMinorVer { get; internal set; }

        public Double FrameRate { get; set; }
        public Double TimeBase { get; set; }
        public Boolean Invert { get; set; }
        public Boolean Reverse { get; set; }
        public Boolean Period { get; set; }
        public Boolean Extension { get; set; }

        public VdxFileInfo()
        {
            VdxFileFormatMajorVer = (ushort)Version.Major;
            VdxFileFormatMinorVer = (ushort)Version.Minor;
        }

        /// <summary>
        /// Checks the version the same way as the S9X info constructor, then reads the fields in
        /// serializer order. Any failure other than a version fault, such as a truncated chunk or
        /// an unparsable number, is rethrown as the shared FormatException, and the stream position
        /// is restored only on success.
        /// </summary>
        internal VdxFileInfo(BinaryReader reader, RiffChunk infoChunk)
            : this()
        {
            try
            {
                var position = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;
                VdxFileFormatMinorVer = reader.ReadUInt16();
                VdxFileFormatMajorVer = reader.ReadUInt16();

                if ((VdxFileFormatMajorVer > Version.Major))
                    throw new Util.FaultException<Quaneno.Core.Files.FileFormatErrorCode>(Quaneno.Core.Files.FileFormatErrorCode.FILE_FORMAT_NEW);

                if ((VdxFileFormatMajorVer < Version.Major))
                    throw new Util.FaultException<Quaneno.Core.Files.FileFormatErrorCode>(Quaneno.Core.Files.FileFormatErrorCode.FILE_FORMAT_OLD);

                // Numbers are stored as invariant-culture text. Older files were written with the
                // current culture, so a comma is taken as the decimal point as well.
                FrameRate = ParseNumber(ReadString(reader));
                TimeBase = ParseNumber(ReadString(reader));
                Invert = reader.ReadByte() != 0x0000;
                Reverse = reader.ReadByte() != 0x0000;
                Period = reader.ReadByte() != 0x0000;

                // A file whose stored minor version is 0 ends after the Period byte, so Extension
                // keeps its default false.
                if (VdxFileFormatMinorVer >= 0x0001)
                    Extension = reader.ReadByte() != 0x0000;

                infoChunk.EndChunk = true;
                reader.BaseStream.Position = position;
            }
            catch (Util.FaultException<Quaneno.Core.Files.FileFormatErrorCode> Exception)
            {
                throw new Util.FaultException<Quaneno.Core.Files.FileFormatErrorCode>(Exception.Code);
            }
            catch
            {
                throw ErrorMessageException;
            }
            finally
            {
                if (new[] { (object)VdxFileFormatMajorVer, (object)VdxFileFormatMinorVer }.Any(obj => obj == null))
                    throw ErrorMessageException;
            }
        }

        private static String ReadString(BinaryReader reader)
        {
            // The Int32 prefix is a byte count, not a character count. A negative count makes
            // ReadBytes throw, and the constructor turns that into its FormatException.
            var count = reader.ReadInt32();
            var stringBytes = reader.ReadBytes(count);
            return Encoding.UTF8.GetString(stringBytes);
        }

        private static Double ParseNumber(String text)
        {
            // For example "29,97" becomes "29.97" and parses as 29.97 under the invariant culture.
            return Convert.ToDouble(text.Replace(',', '.'), CultureInfo.InvariantCulture);
        }

        public long Serialize(RiffFileWriter writer)
        {
            return VdxFileInfoSerializer.Serialize(writer, this);
        }

        private static class VdxFileInfoSerializer
        {
            public static int Serialize(RiffFileWriter writer, VdxFileInfo fileData)
            {
                // Writes in exactly the order the reading constructor reads; the result adds up
                // what each writer call returns.
                var sum = 0x0000;
                sum += writer.WriteValue16(fileData.VdxFileFormatMinorVer);
                sum += writer.WriteValue16(fileData.VdxFileFormatMajorVer);
                sum += WriteString(writer, fileData.FrameRate.ToString(CultureInfo.InvariantCulture));
                sum += WriteString(writer, fileData.TimeBase.ToString(CultureInfo.InvariantCulture));
                sum += writer.WriteValue8(fileData.Invert);
                sum += writer.WriteValue8(fileData.Reverse);
                sum += writer.WriteValue8(fileData.Period);
                sum += writer.WriteValue8(fileData.Extension);
                return sum;
            }

            private static int WriteString(RiffFileWriter writer, String text)
            {
                var sum = 0x0000;
                // The prefix is the UTF-8 byte length, matching what ReadString reads back;
                // "29.97" gets a prefix of 5.
                sum += writer.WriteValue32(Encoding.UTF8.GetBytes(text).Length);
                sum += writer.WriteText(text);
                return sum;
            }
        }
    }
}
