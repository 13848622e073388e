/*
 * Reads and writes one IxbeZo voice section as a length-prefixed record. The record is a leading
 * Int32 byte count that includes itself, then the file name, sample rate, play speed, factor
 * string, a Qio flag with an optional channel list, the ROM size, and any trailing extra bytes.
 * The reader uses the length prefix to keep bytes it does not parse as ExtraData. The writer
 * back-patches that prefix once the record's size is known, so reading and writing stay symmetric.
 */
using System;
using System.IO;
using System.Linq;
using Quaneno.Bin.Utils;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// Reads and writes one IxbeZo voice section, which starts with its own byte length.
    /// </summary>
    internal class QuanenoRiffSPIIxbeZoVoiceSection : AbstractQuanenoRiffSPIVoiceSection<IxbeZoSpiVoiceSection>
    {
        private readonly FormatException ErrorMessageException = new FormatException("not a spi ny5d voice section format.");

        public QuanenoRiffSPIIxbeZoVoiceSection(IxbeZoSpiVoiceSection section, int formatVer)
            : base(section, formatVer)
        {
        }

        public QuanenoRiffSPIIxbeZoVoiceSection(BinaryReader reader, int formatVer)
            : base(new IxbeZoSpiVoiceSection(), formatVer)
        {
            try
            {
                // This is the start of the record, taken before the length prefix, so readSize
                // below counts the prefix too, matching what the writer stores.
                long pos = reader.BaseStream.Position;

                int extraSize = reader.ReadInt32();

                Section.FileName = BinFiles.ReadString(reader);
                Section.SampleRate = reader.ReadInt32();
                Section.PlaySpeed = reader.ReadInt32();
                Section.Factor = BinFiles.ReadString(reader);
                Section.HasQio = reader.ReadByte() != 0;

                // The channel list is present only when the flag byte is non-zero; it is an Int32
                // count followed by that many Int32 values.
                if (Section.HasQio)
                {
                    int size = reader.ReadInt32();

                    for (int i = 0; i < size; i++)
                    {
                        Section.QioUsedChannel.Add(reader.ReadInt32());
                    }
                }

                Section.RomSize = reader.ReadInt64();

                int readSize = (int)(reader.BaseStream.Position - pos);

                // Example: if the prefix says 40 and the known fields took 34 bytes including the
                // prefix, the remaining 6 bytes are kept as ExtraData; if the prefix is not larger
                // than readSize, nothing extra is read.
                if (extraSize > readSize)
                {
                    Section.ExtraData = reader.ReadBytes((int)(extraSize - readSize));
                }
            }
            catch
            {
                throw ErrorMessageException;
            }
            finally
            {
                if (new object[]
                    {
                        Section.FileName,
                        Section.SampleRate,
                        Section.PlaySpeed,
                        Section.Factor,
                        Section.HasQio,
                        Section.QioUsedChannel,
                        Section.RomSize
                    }.Any(obj => obj == null))
                {
                    throw ErrorMessageException;
                }
            }
        }

        static class QuanenoRiffFileInfoSerializer
        {
            public static int Serialize(RiffFileWriter writer, IxbeZoSpiVoiceSection section, int formatVer)
            {
                // The start position is remembered so the length prefix can be overwritten once
                // the record size is known.
                int startPos = (int)writer.BaseStream.Position;

                // This writes a placeholder length whose own bytes are counted in size, so the
                // final prefix covers the whole record.
                int size = writer.WriteValue32(0);

                size += writer.WriteString(section.FileName);
                size += writer.WriteValue32(section.SampleRate);
                size += writer.WriteValue32(section.PlaySpeed);
                size += writer.WriteString(section.Factor);
                size += writer.WriteValue8(section.HasQio);

                if (section.HasQio)
                {
                    size += writer.WriteValue32(section.QioUsedChannel.Count);
                    size += section.QioUsedChannel.Sum(writer.WriteValue32);
                }

                size += writer.WriteValue64(section.RomSize);
                size += writer.Write(section.ExtraData, 0, section.ExtraData.Length);

                long end = writer.BaseStream.Position;
                // The writer seeks back to patch the real size into the placeholder, then returns
                // to the end so that following writes append after this record.
                writer.BaseStream.Position = startPos;
                writer.WriteValue32(size);

                writer.BaseStream.Position = end;

                return size;
            }
        }

        public override long Serialize(RiffFileWriter writer)
        {
            return QuanenoRiffFileInfoSerializer.Serialize(writer, Section, FormatVer);
        }

        protected override IxbeZoSpiVoiceSection GenerateSection
        {
            get { return new IxbeZoSpiVoiceSection(); }
        }
    }
}
