/*
 * Holds the fixed header of a qcsig RIFF file (format version, start sample, sample length and a
 * colour tag) and moves it to and from an info chunk. The reading constructor reads the fields
 * from a shared BinaryReader, rejects a mismatched major version and then restores the reader's
 * position. Serialize writes the same fields in the same order. The nested converter maps the
 * colour enum to and from its one-byte code.
 */
using System.Linq;
using System.IO;
using Quaneno.Core;
using Quaneno.Core.Files;
using Quaneno.Util;

namespace Quaneno.QFile
{
    public class QcsigFileInfo : IRiffFormatSerializable
    {
        private readonly System.FormatException ErrorMessageException = new System.FormatException("not a qcsig file format.");

        private readonly Version Version = new Version(0, 0, 0, 0);

        public Version FormatVersion { get; private set; } = new Version(0, 0, 0, 0);

        public int StartSample { get; set; }

        public int SampleLength { get; set; }

        public QColorType QColorType { get; set; } = QColorType.Unknown;

        public QcsigFileInfo()
        {
            Initialization();
        }

        /// <summary>
        /// Seeks to the chunk data and reads Minor, then Major, as 32-bit ints. It then reads both
        /// sample fields and the colour byte, and puts the reader back where the caller left it.
        /// </summary>
        internal QcsigFileInfo(BinaryReader reader, RiffChunk infoChunk):this()
        {
            try
            {
                var backupReaderPosition = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;
                FormatVersion.Minor = reader.ReadInt32();
                FormatVersion.Major = reader.ReadInt32();
                // Only Major is compared: a file major above this class's Version is TooNew, one
                // below is TooOld, and any Minor is accepted.
                if (FormatVersion.Major > Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.TooNew);
                }
                else if (FormatVersion.Major < Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.TooOld);
                }
                StartSample = reader.ReadInt32();
                SampleLength = reader.ReadInt32();
                QColorType = QColorTypeConverter.Convert(reader.ReadByte());
                infoChunk.EndChunk = true;
                reader.BaseStream.Position = backupReaderPosition;
            }
            catch (FaultException<FileFormatErrorCode> f)
            {
                // This handler keeps version errors apart; without it, the catch-all below would
                // turn TooNew and TooOld into the generic FormatException.
                throw new FaultException<FileFormatErrorCode>(f.Code);
            }
            catch
            {
                // Any other failure, such as the stream ending before the colour byte, becomes the
                // shared FormatException.
                throw ErrorMessageException;
            }
            finally
            {
                // Runs on every exit; a throw here replaces any exception already leaving the try.
                if (new object[] { FormatVersion, StartSample, SampleLength, QColorType }.Any(obj => obj == null))
                {
                    throw ErrorMessageException;
                }
            }
        }

        private void Initialization()
        {
            FormatVersion = new Version(Version.Major, Version.Minor, 0, 0);
            StartSample = 0;
            SampleLength = 0;
            QColorType = QColorType.Unknown;
        }

        /// <summary>
        /// Writes Minor, Major, StartSample and SampleLength as 32-bit values and the colour as one
        /// byte, in the read order, and returns the sum of what each write reports.
        /// </summary>
        public long Serialize(RiffFileWriter writer)
        {
            long size = 0;

            size += writer.WriteValue32(FormatVersion.Minor);
            size += writer.WriteValue32(FormatVersion.Major);

            size += writer.WriteValue32(StartSample);
            size += writer.WriteValue32(SampleLength);

            size += writer.WriteValue8(QColorTypeConverter.Convert(QColorType));

            return size;
        }

        internal static class QColorTypeConverter
        {
            /// <summary>
            /// An enum value missing from the table is written as Unknown's code.
            /// </summary>
            internal static byte Convert(QColorType value) => COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];

            /// <summary>
            /// Linear search of the table: 0x01 gives Red, while a byte outside the table, such as
            /// 0x07, gives Unknown.
            /// </summary>
            internal static QColorType Convert(byte value)
            {
                if (COLLECTION.ContainsValue(value))
                {
                    foreach (var item in COLLECTION)
                    {
                        if (item.Value == value) return item.Key;
                    }
                }
                return DEFAULT_VALUE;
            }

            private static QColorType DEFAULT_VALUE => QColorType.Unknown;

            private static readonly System.Collections.Generic.Dictionary<QColorType, byte> COLLECTION = new System.Collections.Generic.Dictionary<QColorType, byte>()
            {
                { QColorType.Blue, 0x00 },
                { QColorType.Red, 0x01 },
                { QColorType.Yellow, 0x02 },
                { QColorType.Unknown, 0xFF },
            };
        }
    }
}
