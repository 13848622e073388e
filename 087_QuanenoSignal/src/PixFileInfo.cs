using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Quaneno.Core;
using Quaneno.Core.Files;
using Quaneno.Util;
using static Quaneno.Signal.PixFileInfo;

namespace Quaneno.Signal
{
    /// <summary>
    /// pix file information
    /// </summary>
    public class PixFileInfo : IRiffFormatSerializable
    {
        /// <summary>
        /// Stored as two 16-bit values, minor first, then major.
        /// </summary>
        public ushort PixFileFormatMajorVer { get; internal set; }

        public ushort PixFileFormatMinorVer { get; internal set; }

        /// <summary>
        /// true : IQ;  false : RF
        /// </summary>
        public bool Mode { get; set; }

        /// <summary>
        /// sample period
        /// </summary>
        public double SamplePeriod { get; set; }

        private readonly FormatException ErrorMessageException = new FormatException(@"not a pix file format.");

        private readonly Quaneno.Core.Version Version = new Quaneno.Core.Version(0, 0, 0, 0);


        /// <summary>
        /// pix file information
        /// </summary>
        public PixFileInfo()
        {
            // A new info defaults to the version this code writes, so a saved file passes its own
            // major check.
            PixFileFormatMajorVer = (ushort)Version.Major;
            PixFileFormatMinorVer = (ushort)Version.Minor;
        }

        internal PixFileInfo(BinaryReader reader, RiffChunk infoChunk):
            this()
        {
            try
            {
                long orgPos = reader.BaseStream.Position;
                // The reader is moved to the chunk and restored afterwards, so other chunk readers
                // see an unchanged position.
                reader.BaseStream.Position = infoChunk.StreamPosition;
                PixFileFormatMinorVer = reader.ReadUInt16();
                PixFileFormatMajorVer = reader.ReadUInt16();

                // Only the major version must match; any minor version is accepted.
                if(PixFileFormatMajorVer > Version.Major )
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.FILE_FORMAT_NEW);
                }
                else if(PixFileFormatMajorVer < Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.FILE_FORMAT_OLD);
                }


                // Any nonzero byte means IQ mode. It comes before the sample period, as Serialize
                // writes it.
                Mode = reader.ReadByte() != 0;
                // Sample period is read as length-prefixed UTF-8 text and parsed with the invariant
                // culture, taking a comma as the decimal point as well; bad text falls to the
                // generic format error.
                SamplePeriod = Convert.ToDouble(ReadString(reader).Replace(',', '.'), CultureInfo.InvariantCulture);
                infoChunk.EndChunk = true;
                reader.BaseStream.Position = orgPos;
            }
            catch(FaultException<FileFormatErrorCode> fex)
            {
                // Version errors keep their code, while any other failure becomes the generic
                // format error.
                throw new FaultException<FileFormatErrorCode>(fex.Code);
            }
            catch
            {
                throw ErrorMessageException;
            }
            finally
            {
                // Boxed ushort values are never null, so this check never throws.
                if(new object[] { PixFileFormatMajorVer, PixFileFormatMinorVer }.Any(obj => obj == null))
                {
                    throw ErrorMessageException;
                }

            }
        }

        

        /// <summary>
        /// The length is a 32-bit byte count; a short stream returns fewer bytes than asked.
        /// </summary>
        private static string ReadString(BinaryReader reader)
        {
            var length = reader.ReadInt32();
            return System.Text.Encoding.UTF8.GetString(reader.ReadBytes(length));
        }

        
        /// <summary>
        /// return writer size
        /// </summary>
        /// <param name="writer">writer</param>
        /// <returns>write size</returns>
        public long Serialize(RiffFileWriter writer)
        {
            return PixFileInfoSerializer.Serialize(writer, this);
        }

        private static class PixFileInfoSerializer
        {
            public static int Serialize(RiffFileWriter writer, PixFileInfo fileData)
            {
                // The write order matches the read order: the mode is written before the sample
                // period.
                return  0
                        + writer.WriteValue16(fileData.PixFileFormatMinorVer)
                        + writer.WriteValue16(fileData.PixFileFormatMajorVer)
                        + writer.WriteValue8(fileData.Mode)
                        + WriteString(writer, fileData.SamplePeriod.ToString(CultureInfo.InvariantCulture));
            }

            private static int WriteString(RiffFileWriter writer, string text)
            {
                return writer.WriteValue32(System.Text.Encoding.UTF8.GetBytes(text).Length)
                        + writer.WriteText(text);
            }
        }
    }
}
