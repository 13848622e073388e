/*
 * Reads and writes a RIFF-based resource log. The log holds one " inf" chunk with the format
 * version and chip series, any number of " ere" encode records and an optional " ter" tone-file
 * record. Reader rewinds the stream, lets ResourceLogReader collect the chunks and turns any
 * exception into an empty result. Writer builds the whole log in memory through ResourceLogWriter,
 * whose Dispose does the writing, then copies it to the target stream. Chunks that fail to read
 * are dropped rather than failing the whole log.
 */
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.SpiEncoder.Core
{
    internal class ResourceLogManager
    {
        public static Tuple<ResourceLogInformation, List<EncodeRecord>, ToneFileEncodeRecord> Reader(Stream stream)
        {
            try
            {
                stream.Position = 0;

                using (ResourceLogReader resourceLogReader = new ResourceLogReader(stream))
                    return Tuple.Create(resourceLogReader.Information, resourceLogReader.EncodeRecords, resourceLogReader.ToneFileEncodeRecord);
            }
            catch
            {
                // On any failure, the caller gets null information, an empty record list and a
                // null tone record instead of an exception.
                return Tuple.Create((ResourceLogInformation)null, new List<EncodeRecord>(), (ToneFileEncodeRecord)null);
            }
        }

        public static void Writer(Stream stream, ResourceLogInformation information, List<EncodeRecord> encodeRecords, ToneFileEncodeRecord toneFileEncode)
        {
            MemoryStream memoryStream = new MemoryStream();

            // Writing happens in Dispose, so constructing the writer and disposing it straight
            // away produces the complete log in memoryStream.
            new ResourceLogWriter(memoryStream, information, encodeRecords, toneFileEncode).Dispose();

            byte[] buffer = memoryStream.ToArray();
            // The target stream must be seekable, since its position is reset before writing.
            stream.Position = 0;
            stream.Write(buffer, 0, buffer.Length);
        }

        internal class ResourceLogInformation : IRiffFormatSerializable
        {
            internal Quaneno.Core.Version FileFormatVersion { get; private set; } = new Quaneno.Core.Version(0, 0, 0, 0);

            internal ChipSeries ChipSeries { get; set; } = ChipSeries.Unknow;

            internal bool ReadSuccess { get; private set; } = true;

            internal ResourceLogInformation()
            {
            }

            /// <summary>
            /// Saves the reader's position, reads from the chunk's data position, marks the chunk
            /// as ended and restores the position so the surrounding reader can continue; any
            /// exception leaves ReadSuccess false.
            /// </summary>
            internal ResourceLogInformation(BinaryReader reader, RiffChunk chunk)
            {
                try
                {
                    long position = reader.BaseStream.Position;
                    reader.BaseStream.Position = chunk.StreamPosition;
                    ReadSuccess = Deserialize(reader);
                    chunk.EndChunk = true;
                    reader.BaseStream.Position = position;
                }
                catch
                {
                    ReadSuccess = false;
                }
            }

            /// <summary>
            /// Layout: int32 major, int32 minor (skipped), then one chip-series byte. Only a major
            /// equal to FileFormatVersion.Major, which is 0 here, is accepted, so the minor version
            /// never blocks reading; an unmapped chip byte yields Unknow and a failed read.
            /// </summary>
            private bool Deserialize(BinaryReader reader)
            {
                int major = reader.ReadInt32();
                reader.ReadInt32();

                if (major > FileFormatVersion.Major)
                    return false;
                else if (major < FileFormatVersion.Major)
                    return false;

                ChipSeries = ChipSeriesConverter.Convert(reader.ReadByte());

                return ChipSeries is ChipSeries.Unknow ? false : true;
            }

            /// <summary>
            /// Writes the same layout that Deserialize reads, in the same order, and returns the
            /// sum of the three write results.
            /// </summary>
            public long Serialize(RiffFileWriter writer) => 0
            + writer.WriteValue32(FileFormatVersion.Major)
            + writer.WriteValue32(FileFormatVersion.Minor)
            + writer.WriteValue8(ChipSeriesConverter.Convert(ChipSeries));

            /// <summary>
            /// Fixed two-way mapping between chip series and the byte stored in the log.
            /// </summary>
            private static class ChipSeriesConverter
            {
                private static readonly Dictionary<ChipSeries, byte> COLLECTION = new Dictionary<ChipSeries, byte>()
                {
                    { ChipSeries.NY6, 0 },
                    { ChipSeries.VALRATRA, 1 },
                    { ChipSeries.NX1, 2 },
                    { ChipSeries.Unknow, 255 },
                };

                private static ChipSeries DEFAULT_VALUE => ChipSeries.Unknow;

                /// <summary>
                /// A series without a mapping is written as Unknow's byte, 255.
                /// </summary>
                public static byte Convert(ChipSeries value) => COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];

                /// <summary>
                /// Linear scan for the matching byte. Example: 2 gives NX1, while 7 matches nothing
                /// and gives Unknow, which Deserialize treats as failure.
                /// </summary>
                public static ChipSeries Convert(int value)
                {
                    foreach (KeyValuePair<ChipSeries, byte> o in COLLECTION)
                        if (o.Value == value)
                            return o.Key;

                    return DEFAULT_VALUE;
                }
            }
        }

        internal class ResourceLogWriter : QuanenoRiffFileWriter
        {
            protected ToneFileEncodeRecord ToneFileEncodeRecord { get; private set; }

            protected ResourceLogInformation Information { get; private set; }

            protected List<EncodeRecord> EncodeRecords { get; private set; } = new List<EncodeRecord>();

            public ResourceLogWriter(Stream outStream, ResourceLogInformation information, List<EncodeRecord> encodeRecords, ToneFileEncodeRecord toneFileEncode)
                : base(outStream)
            {
                EncodeRecords = encodeRecords;
                ToneFileEncodeRecord = toneFileEncode;
                Information = information;
            }

            /// <summary>
            /// Writes the information chunk first, then one chunk per encode record in list order,
            /// then the tone record only when it is present; base.Dispose in finally runs even when
            /// writing fails.
            /// </summary>
            public override void Dispose()
            {
                try
                {
                    WriteChunkBy(" inf", Information);

                    foreach (var item in EncodeRecords)
                        WriteChunkBy(" ere", item);

                    if (ToneFileEncodeRecord != null)
                        WriteChunkBy(" ter", ToneFileEncodeRecord);
                }
                catch (FormatException exception)
                {
                    // A FormatException is rethrown with its message; any other exception becomes
                    // a FormatException with a fixed message.
                    throw new FormatException(exception.Message);
                }
                catch
                {
                    throw new FormatException("not a Quaneno resource log file format.");
                }
                finally
                {
                    base.Dispose();
                }
            }
        }

        internal class ResourceLogReader : QuanenoRiffFileReader
        {
            protected internal ToneFileEncodeRecord ToneFileEncodeRecord { get; private set; }

            protected internal ResourceLogInformation Information { get; private set; }

            protected internal List<EncodeRecord> EncodeRecords { get; private set; } = new List<EncodeRecord>();

            public ResourceLogReader(Stream stream)
                : base(stream, false)
            {
            }

            /// <summary>
            /// Each part is optional. A missing or unreadable information or tone chunk leaves its
            /// property null, and encode records that fail to read are skipped while the rest are
            /// kept.
            /// </summary>
            protected override void Init()
            {
                if (Chunks.TryGetChunk(" inf", out RiffChunk informationChunk))
                {
                    Information = new ResourceLogInformation(BinaryReader, informationChunk);

                    if (!Information.ReadSuccess)
                        Information = null;
                }

                if (Chunks.TryGetChunks(" ere", out List<RiffChunk> encordChunks))
                {
                    foreach (RiffChunk encord in encordChunks)
                    {
                        EncodeRecord encodeRecord = new EncodeRecord(BinaryReader, encord);

                        if (encodeRecord.ReadSuccess)
                            EncodeRecords.Add(encodeRecord);
                    }
                }

                if (Chunks.TryGetChunk(" ter", out informationChunk))
                {
                    ToneFileEncodeRecord = new ToneFileEncodeRecord(BinaryReader, informationChunk);

                    if (!ToneFileEncodeRecord.ReadSuccess)
                        ToneFileEncodeRecord = null;
                }
            }
        }
    }
}
