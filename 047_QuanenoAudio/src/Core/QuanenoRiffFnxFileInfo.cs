/*
 * Reads and writes the info chunk of an Fnx RIFF audio file, which holds a list of per-sample-rate
 * filter sentences, each made of filter steps. The reading constructor seeks to the chunk and
 * parses a small header, a table of elements that share one stride, and a trailing version,
 * program string and extra bytes into an FnxFileInfo. It then puts the stream back where it was.
 * Serialize writes the same layout at the writer's current position, back-patches size fields once
 * each element or step is written, and returns the bytes written. The nested converters map enum
 * values to the numbers stored in the file, and the nested step class reads and writes one
 * size-prefixed filter step.
 */
namespace Quaneno.Audio.Core
{
    using Quaneno.Audio.Encode;
    using Quaneno.Core;
    using Quaneno.Core.Files;
    using Quaneno.Util;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// Pairs an FnxFileInfo with its RIFF encoding: either constructor fills FileInfo, and
    /// Serialize reads only FileInfo.
    /// </summary>
    internal class QuanenoRiffFnxFileInfo : IRiffFormatSerializable
    {
        public FnxFileInfo FileInfo { get; internal set; } = new FnxFileInfo();

        /// <summary>
        /// One instance is rethrown for any failure other than a FileFormatErrorCode fault, so
        /// callers see the same format error whatever went wrong during the read.
        /// </summary>
        private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno Fnx encoded audioSource audio source format.");
        internal QuanenoRiffFnxFileInfo(BinaryReader reader, RiffChunk infoChunk)
        {
            try
            {
                // The caller's position is restored at the end, but only when reading succeeds;
                // after an exception the stream stays where reading stopped.
                long previousPosition = reader.BaseStream.Position;

                reader.BaseStream.Position = infoChunk.StreamPosition;

                // The first 16-bit value is skipped; Serialize writes 1 there when any sentence
                // has more than one step, else 0.
                reader.ReadUInt16();
                // A nonzero value selects the layout with step records, a trailing version and a
                // program string; Serialize writes 1 here in both of its branches.
                ushort VersionExtraData = reader.ReadUInt16();

                // The byte stride of each element in the table; an element that reads fewer bytes
                // is skipped forward to this stride at the end of the loop.
                int SampleRateDataSize = reader.ReadInt32();
                int SampleRateDataNumberOfElements = reader.ReadInt32();

                if (VersionExtraData > 0)
                {
                    // The version sits after the whole element table, but the element fields
                    // depend on it, so the reader jumps over count × stride bytes, reads it, and
                    // rewinds; for example 3 elements of 120 bytes put the version 360 bytes past
                    // this point.
                    var rewindPosition = reader.BaseStream.Position;
                    reader.BaseStream.Position += (SampleRateDataNumberOfElements * SampleRateDataSize);

                    FileInfo.FileFormatVersion.Major = reader.ReadInt32();
                    FileInfo.FileFormatVersion.Minor = reader.ReadInt32();

                    reader.BaseStream.Position = rewindPosition;

                    // Only the major number has to equal FileInfo.Version.Major; the minor number
                    // is not checked.
                    if (FileInfo.FileFormatVersion.Major > FileInfo.Version.Major) { throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.SourceTooNew); }
                    if (FileInfo.FileFormatVersion.Major < FileInfo.Version.Major) { throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.SourceTooOld); }
                }
                else
                {
                    // Without the version data the file counts as major 0, which selects the
                    // single-step element layout with default addresses below.
                    FileInfo.FileFormatVersion.Major = 0;
                    FileInfo.FileFormatVersion.Minor = 0;
                }

                for (int SampleRateCounter = 0; SampleRateCounter < SampleRateDataNumberOfElements; SampleRateCounter++)
                {
                    // The element start; the end-of-loop skip measures the stride from here.
                    var ElementDataRewindPosition = reader.BaseStream.Position;

                    // These header fields describe the first filter; when VersionExtraData is set
                    // they are read to advance the stream, but the sentence takes its steps from
                    // the step records instead.
                    int SampleRate = reader.ReadInt32();
                    VoiceEncodingBandwidth Bandwidth =
                        VoiceEncodingBandwidthConverter.Convert(reader.ReadUInt16());
                    FilterType Type = FilterTypeConverter.Convert(reader.ReadByte());
                    int Frequency1 = reader.ReadInt32();
                    double Gain1 = reader.ReadDouble();
                    int Frequency2 = reader.ReadInt32();
                    double Gain2 = reader.ReadDouble();
                    // Major 0 elements lack these three fields, so the defaults give one step, a
                    // length of 24, and a start address of index × 24; for example element 2 gets
                    // StartAddress 48.
                    int NumberOfSteps = ((FileInfo.FileFormatVersion.Major > 0) ? reader.ReadInt32() : 1);
                    int StartAddress = ((FileInfo.FileFormatVersion.Major > 0) ? reader.ReadInt32() : SampleRateCounter * 24);
                    int Length = ((FileInfo.FileFormatVersion.Major > 0) ? reader.ReadInt32() : 24);

                    FnxFilterSentence Sentence = new FnxFilterSentence()
                    {
                        SampleRate = SampleRate,
                        Bandwidth = Bandwidth,

                        StartAddress = StartAddress,
                        Length = Length
                    };

                    if (VersionExtraData > 0)
                    {
                        // Reads NumberOfSteps step records and keeps every step except APF ones;
                        // APF padding written past that count is never read here, because it is
                        // skipped with the rest of the stride.
                        for (int StepOfSampleRateCounter = 0; StepOfSampleRateCounter < NumberOfSteps; StepOfSampleRateCounter++)
                        {
                            QuanenoRiffFnxFilterStepInfo StepInfo =
                                new QuanenoRiffFnxFilterStepInfo(reader);

                            if (StepInfo.Step.FilterType != FilterType.APF)
                            {
                                Sentence.Add(StepInfo.Step);
                            }
                        }
                    }
                    else
                    {
                        // In the older layout the single step is built from the header fields.
                        Sentence.Add(new FnxFilterStep()
                        {
                            FilterType = Type,
                            Frequency1 = Frequency1,
                            Gain1 = Gain1,
                            Frequency2 = Frequency2,
                            Gain2 = Gain2
                        });
                    }

                    FileInfo.Sentences.Add(Sentence);

                    // Skips whatever remains of this element's stride, so the next element starts
                    // at its start + SampleRateDataSize.
                    if (reader.BaseStream.Position < (ElementDataRewindPosition + SampleRateDataSize))
                    {
                        reader.ReadBytes((int)((ElementDataRewindPosition + SampleRateDataSize) - reader.BaseStream.Position));
                    }
                }

                if (VersionExtraData > 0)
                {
                    // Skips the 8 bytes of major and minor version that the look-ahead already
                    // read.
                    reader.BaseStream.Position += 8;

                    // The program string is stored as a 32-bit byte count followed by that many
                    // UTF-8 bytes.
                    FileInfo.ProgramDefine = Encoding.UTF8.GetString(reader.ReadBytes(reader.ReadInt32()));
                }

                // Anything left up to the chunk's end is kept raw in ExtraData; a chunk consumed
                // exactly leaves ExtraData at its default.
                if (reader.BaseStream.Position < (infoChunk.StreamPosition + infoChunk.Length))
                {
                    FileInfo.ExtraData = reader.ReadBytes((int)((infoChunk.StreamPosition + infoChunk.Length) - reader.BaseStream.Position));
                }

                // The chunk's EndChunk flag is set only after every field has been read.
                infoChunk.EndChunk = true;
                reader.BaseStream.Position = previousPosition;
            }
            catch (FaultException<FileFormatErrorCode> exception)
            {
                // A new fault with the same code is thrown, so version errors keep their code,
                // while any other exception becomes the format error below.
                throw new FaultException<FileFormatErrorCode>(exception.Code);
            }
            catch
            {
                throw this.ErrorMessageException;
            }
            finally
            {
                // Runs on every exit: a null FileFormatVersion raises the format error, which
                // replaces a normal return or any exception already in flight.
                if (new Object[] {
                        FileInfo.FileFormatVersion
                    }.Any(obj => obj == null))
                {
                    throw this.ErrorMessageException;
                }
            }
        }

        /// <summary>
        /// Wraps an existing FnxFileInfo for writing; nothing is read or checked.
        /// </summary>
        internal QuanenoRiffFnxFileInfo(FnxFileInfo fileInfo)
        {
            FileInfo = fileInfo;
        }

        /// <summary>
        /// Writes the chunk body in the layout the reading constructor expects and returns its byte
        /// count. Sentences must be non-empty, since Max throws on an empty sequence, and each
        /// sentence needs at least one step, because step 0 fills the element header.
        /// </summary>
        public long Serialize(RiffFileWriter writer)
        {
            long Size = 0;

            // The longest step count; every element is padded with APF steps up to this many
            // records.
            var maxSteps = FileInfo.Sentences.Max(steps => steps.Count);

            if (FileInfo.Sentences.Any(step => step.Count > 1))
            {
                Size += writer.WriteValue16(1);
                Size += writer.WriteValue16(1);
            }
            else
            {
                Size += writer.WriteValue16(0);
                Size += writer.WriteValue16(1);
            }

            // The stride slot is written as 0 here and patched once element sizes are known.
            var sampleRateDataSizePosition = writer.BaseStream.Position;

            Size += writer.WriteValue32(0);
            Size += writer.WriteValue32(FileInfo.Sentences.Count);

            foreach (var sampleRate in FileInfo.Sentences)
            {
                long elementSize = 0;
                // The element header repeats step 0's filter fields, then the step count, start
                // address and length that major-version readers expect.
                elementSize += writer.WriteValue32(sampleRate.SampleRate);
                elementSize += writer.WriteValue16(VoiceEncodingBandwidthConverter.Convert(sampleRate.Bandwidth));
                elementSize += writer.WriteValue8(FilterTypeConverter.Convert(sampleRate[0].FilterType));
                elementSize += writer.WriteValue32(sampleRate[0].Frequency1);
                elementSize += writer.WriteDouble(sampleRate[0].Gain1);
                elementSize += writer.WriteValue32(sampleRate[0].Frequency2);
                elementSize += writer.WriteDouble(sampleRate[0].Gain2);
                // This is the real step count, not maxSteps: the reader reads this many records
                // and passes over the APF padding as part of the stride.
                elementSize += writer.WriteValue32(sampleRate.Count);
                elementSize += writer.WriteValue32(sampleRate.StartAddress);
                elementSize += writer.WriteValue32(sampleRate.Length);

                // Each real step is written as its own size-prefixed record, in order.
                elementSize += sampleRate.Sum(step => new QuanenoRiffFnxFilterStepInfo(step).Serialize(writer));

                // Pads up to maxSteps; for example, with maxSteps 3 a one-step sentence gets 2 APF
                // records.
                for (int itemCounter = 0; itemCounter < (maxSteps - sampleRate.Count); itemCounter++)
                {
                    elementSize +=
                        new QuanenoRiffFnxFilterStepInfo(new FnxFilterStep() { FilterType = FilterType.APF }).Serialize(writer);
                }

                // Optional sentence extra bytes follow the steps and count toward the element
                // size.
                if (sampleRate.ExtraData != null) { elementSize += writer.Write(sampleRate.ExtraData, 0, sampleRate.ExtraData.Length); }

                var backPosition = writer.BaseStream.Position;
                // Overwrites the single stride slot with this element's size, so after the loop it
                // holds the last element's size; the reader uses that one value as the stride for
                // every element.
                writer.BaseStream.Position = sampleRateDataSizePosition;
                writer.WriteValue32(elementSize);
                writer.BaseStream.Position = backPosition;

                Size += elementSize;
            }

            // The version goes after the element table, where the reader's look-ahead finds it.
            Size += writer.WriteValue32(FileInfo.FileFormatVersion.Major);
            Size += writer.WriteValue32(FileInfo.FileFormatVersion.Minor);

            Encoding.UTF8.GetBytes(FileInfo.ProgramDefine);
            // The reader expects an Int32 byte count followed by the UTF-8 bytes at this point.
            Size += writer.WriteString(FileInfo.ProgramDefine);
            // ExtraData must be non-null here; it is written raw and read back as whatever remains
            // in the chunk.
            Size += writer.Write(FileInfo.ExtraData, 0, FileInfo.ExtraData.Length);

            return Size;
        }

        /// <summary>
        /// Maps bandwidth values to the 16-bit hertz numbers stored in elements; for example,
        /// Band6400Hz maps to 6400.
        /// </summary>
        static class VoiceEncodingBandwidthConverter
        {
            private static readonly Dictionary<VoiceEncodingBandwidth, ushort>
                COLLECTION = new Dictionary<VoiceEncodingBandwidth, ushort>
                {
                    { VoiceEncodingBandwidth.Band4kHz,  (ushort)4000},
                    { VoiceEncodingBandwidth.Band4400Hz,  (ushort)4400},
                    { VoiceEncodingBandwidth.Band4800Hz,  (ushort)4800},
                    { VoiceEncodingBandwidth.Band5200Hz,  (ushort)5200},
                    { VoiceEncodingBandwidth.Band5600Hz,  (ushort)5600},
                    { VoiceEncodingBandwidth.Band6kHz,  (ushort)6000},
                    { VoiceEncodingBandwidth.Band6400Hz,  (ushort)6400},
                    { VoiceEncodingBandwidth.Band6800Hz,  (ushort)6800},
                    { VoiceEncodingBandwidth.Band7200Hz,  (ushort)7200},
                    { VoiceEncodingBandwidth.Band7600Hz,  (ushort)7600},
                    { VoiceEncodingBandwidth.Band8kHz,  (ushort)8000},
                    { VoiceEncodingBandwidth.Band10kHz, (ushort)10000},
                    { VoiceEncodingBandwidth.Band12kHz, (ushort)12000},
                    { VoiceEncodingBandwidth.Band14kHz, (ushort)14000},
                    { VoiceEncodingBandwidth.Band16kHz, (ushort)16000},
                };

            public static ushort Convert(VoiceEncodingBandwidth type)
            {
                // A value missing from the table is written as 0.
                if (!COLLECTION.ContainsKey(type)) { return 0; }
                return COLLECTION[type];
            }

            public static VoiceEncodingBandwidth Convert(ushort value)
            {
                // The reverse lookup scans the table linearly; an unlisted number such as 5000
                // reads back as Band4kHz.
                foreach (var item in COLLECTION)
                {
                    if (item.Value == value) { return item.Key; }
                }
                return VoiceEncodingBandwidth.Band4kHz;
            }
        }

        /// <summary>
        /// Maps filter types to the byte codes stored in files, from LPF as 0 up to APF as 4.
        /// </summary>
        static class FilterTypeConverter
        {
            private static readonly Dictionary<FilterType, byte>
                COLLECTION = new Dictionary<FilterType, byte>
                {
                    { FilterType.LPF,  (byte)0},
                    { FilterType.HPF,  (byte)1},
                    { FilterType.BPF,  (byte)2},
                    { FilterType.EQ,  (byte)3},
                    { FilterType.APF,  (byte)4},
                };

            public static byte Convert(FilterType type)
            {
                // A type missing from the table is written as 0, the same code as LPF.
                if (!COLLECTION.ContainsKey(type)) { return 0; }
                return COLLECTION[type];
            }

            public static FilterType Convert(byte value)
            {
                // An unknown byte such as 9 reads back as LPF.
                foreach (var item in COLLECTION)
                {
                    if (item.Value == value) { return item.Key; }
                }
                return FilterType.LPF;
            }
        }

        /// <summary>
        /// One filter step, stored as a 32-bit size followed by the type, two frequency and gain
        /// pairs, and optional extra bytes; the size counts only the bytes after itself.
        /// </summary>
        internal class QuanenoRiffFnxFilterStepInfo : IRiffFormatSerializable
        {
            internal FnxFilterStep Step { get; set; } = new FnxFilterStep();

            private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno fnx filter step format.");
            internal QuanenoRiffFnxFilterStepInfo(FnxFilterStep step)
            {
                Step = step;
            }

            internal QuanenoRiffFnxFilterStepInfo(BinaryReader reader)
            {
                try
                {
                    // The record's end is counted from after its 4-byte prefix.
                    long ElementDataRewindPosition = reader.BaseStream.Position + 4;
                    // The fields take 25 bytes (1 + 4 + 8 + 4 + 8), so a size of 25 means the
                    // record has no extra data.
                    int SampleRateDataSize = reader.ReadInt32();

                    Step.FilterType = FilterTypeConverter.Convert(reader.ReadByte());
                    Step.Frequency1 = reader.ReadInt32();
                    Step.Gain1 = reader.ReadDouble();
                    Step.Frequency2 = reader.ReadInt32();
                    Step.Gain2 = reader.ReadDouble();
                    // Reset so that a record with no trailing bytes leaves ExtraData null, which
                    // Serialize then skips.
                    Step.ExtraData = null;

                    // Bytes up to the record's end are kept as ExtraData; for example, a size of
                    // 29 leaves 4 extra bytes.
                    if (reader.BaseStream.Position < (ElementDataRewindPosition + SampleRateDataSize))
                    {
                        Step.ExtraData = reader.ReadBytes((int)((ElementDataRewindPosition + SampleRateDataSize) - reader.BaseStream.Position));
                    }
                }
                catch (FaultException<FileFormatErrorCode> exception)
                {
                    throw new FaultException<FileFormatErrorCode>(exception.Code);
                }
                catch
                {
                    throw this.ErrorMessageException;
                }
                finally
                {
                    // Runs on every exit: if any listed field is null, the format error replaces
                    // the normal return or any pending exception.
                    if (new Object[] {
                        Step.FilterType,
                        Step.Frequency1,
                        Step.Gain1,
                        Step.Frequency2,
                        Step.Gain2,
                    }.Any(obj => obj == null))
                    {
                        throw this.ErrorMessageException;
                    }
                }
            }

            public long Serialize(RiffFileWriter writer)
            {
                long Size = 0;

                // The slot for the size prefix is patched after the body is written.
                var sampleRateDataSizePosition = writer.BaseStream.Position;
                Size += writer.WriteValue32(0);

                Size += writer.WriteValue8(FilterTypeConverter.Convert(Step.FilterType));
                Size += writer.WriteValue32(Step.Frequency1);
                Size += writer.WriteDouble(Step.Gain1);
                Size += writer.WriteValue32(Step.Frequency2);
                Size += writer.WriteDouble(Step.Gain2);

                if (Step.ExtraData != null) { Size += writer.Write(Step.ExtraData, 0, Step.ExtraData.Length); }

                var backPosition = writer.BaseStream.Position;
                writer.BaseStream.Position = sampleRateDataSizePosition;
                // The prefix leaves out its own 4 bytes, matching the reader's +4; a step with no
                // extra data gives Size 29 and a prefix of 25.
                writer.WriteValue32(Size - 4);
                writer.BaseStream.Position = backPosition;

                return Size;
            }
        }
    }
}
