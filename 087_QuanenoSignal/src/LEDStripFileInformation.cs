/*
 * Stores and round-trips an info chunk made of four 32-bit integers: major version, minor version,
 * Count and Length, in that order for both reading and Serialize. The reading constructor seeks to
 * the chunk's own position, rejects a major version that differs from Version.Major, and returns
 * the reader to where it was. A new instance takes its version fields from Version, so a freshly
 * built object serializes the supported version.
 */
using Quaneno.Core;
using System;
using System.IO;
using System.Linq;

using Quaneno.Util;
using Quaneno.Core.Files;

namespace Quaneno.Signal
{
    public class LEDStripFileInformation : IRiffFormatSerializable
    {
        public int LEDStripFileFormatMajorVer { get; internal set; }

        public int LEDStripFileFormatMinorVer { get; internal set; }

        public int Count { get; set; }

        public int Length { get; set; }

        private readonly FormatException ErrorMessageException = new FormatException("not a ledstr file format.");

        private readonly Quaneno.Core.Version Version = new Quaneno.Core.Version(0, 0, 0, 0);

        public LEDStripFileInformation()
        {
            Initialization();
        }

        /// <summary>
        /// A short or unreadable chunk ends as ErrorMessageException. Version faults are raised
        /// again with the same FileFormatErrorCode.
        /// </summary>
        internal LEDStripFileInformation(BinaryReader reader, RiffChunk infoChunk) : this()
        {
            try
            {
                var pos = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;

                LEDStripFileFormatMajorVer = reader.ReadInt32();
                // The major version must equal the supported one: higher means
                // FILE_FORMAT_NEW, lower means FILE_FORMAT_OLD. The minor version is not checked.
                if (LEDStripFileFormatMajorVer > Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.FILE_FORMAT_NEW);
                }
                else if (LEDStripFileFormatMajorVer < Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.FILE_FORMAT_OLD);
                }
                LEDStripFileFormatMinorVer = reader.ReadInt32();

                Count = reader.ReadInt32();

                Length = reader.ReadInt32();


                // EndChunk is set only after all four fields have been read.
                infoChunk.EndChunk = true;
                reader.BaseStream.Position = pos;
            }
            catch (FaultException<FileFormatErrorCode> e)
            {
                throw new FaultException<FileFormatErrorCode>(e.Code);
            }
            catch
            {
                throw ErrorMessageException;
            }
            finally
            {
                var percentage = new object[]
                {
                    LEDStripFileFormatMinorVer,
                    LEDStripFileFormatMinorVer
                };

                if (percentage.Any(obj => obj == null))
                {
                    throw ErrorMessageException;
                }
            }
        }

        /// <summary>
        /// The reading constructor chains to the default one, so these values are set first and are
        /// then overwritten by the fields read from the file.
        /// </summary>
        private void Initialization()
        {
            LEDStripFileFormatMajorVer = Version.Major;
            LEDStripFileFormatMinorVer = Version.Minor;
        }

        /// <summary>
        /// Returns the total that WriteValue32 reports for the four fields, written in the order
        /// the reading constructor expects.
        /// </summary>
        public long Serialize(RiffFileWriter writer)
        {
            var size = 0L;

            size += writer.WriteValue32(LEDStripFileFormatMajorVer);

            size += writer.WriteValue32(LEDStripFileFormatMinorVer);

            size += writer.WriteValue32(Count);

            size += writer.WriteValue32(Length);

            return size;
        }
    }
}
