/*
 * Reads and writes one MIDI-section record: FileName and RomSize, then from format version 9 on a
 * 32-bit record size, Alignment, Padding, PlayTime and trailing ExtraData. The deserializing
 * constructor fills a new SpiMidiSection from the reader's current position and leaves the stream
 * just past the record. Serialize writes the same order and back-patches the size slot with the
 * total once ExtraData is out.
 */
using System.IO;
using System.Linq;
using Quaneno.Bin.Utils;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// NPT spi MIDIセクションのRIFFシリアライズ、デシリアライズ処理詳細クラス。
    /// </summary>
    internal class QuanenoRiffSPIMidiSection : AbstractQuanenoRiffSPISection<SpiMidiSection>
    {
        /// <summary>
        /// Shared exception thrown for any read failure and from the null check in the finally
        /// block.
        /// </summary>
        private readonly System.FormatException ErrorMessageException =
            new System.FormatException("not a spi midi section format.");

        /// <summary>
        /// NPT spi MIDIセクションのRIFFシリアライズ処理コンストラクタ。
        /// </summary>
        /// <param name="section"></param>
        /// <param name="formatVersion"></param>
        internal QuanenoRiffSPIMidiSection(SpiMidiSection section, int formatVersion) : base(section, formatVersion)
        {
        }

        /// <summary>
        /// NPT spi MIDIセクションのRIFFデシリアライズ処理コンストラクタ。
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="formatVersion"></param>
        internal QuanenoRiffSPIMidiSection(BinaryReader reader, int formatVersion) : base(new SpiMidiSection(),
            formatVersion)
        {
            try
            {
                var startPosition = reader.BaseStream.Position;
                Section.FileName = BinFiles.ReadString(reader);
                Section.RomSize = reader.ReadInt64();

                // Before version 9 the record is only FileName and RomSize, with no size field and
                // no ExtraData.
                var extraDataSize = formatVersion > 8 ? reader.ReadInt32() : 0;
                if (formatVersion > 8)
                {
                    Section.Alignment = reader.ReadInt32();
                    Section.Padding = reader.ReadInt32();
                    Section.PlayTime = reader.ReadInt64();
                }

                if (formatVersion > 8)
                {
                    // Consumed length covers FileName through PlayTime, including the size field.
                    // Example: a stored size of 48 with 40 bytes consumed reads 8 bytes of
                    // ExtraData.
                    var serializedSize = (int) (reader.BaseStream.Position - startPosition);
                    if (extraDataSize > serializedSize)
                        Section.ExtraData = reader.ReadBytes(extraDataSize - serializedSize);
                }
            }
            catch
            {
                // Whatever the reader throws is replaced by the format exception.
                throw ErrorMessageException;
            }
            finally
            {
                if (new object[] {Section.FileName, Section.RomSize}.Any(obj => obj == null))
                    throw ErrorMessageException;
            }
        }

        protected override long Serialize(RiffFileWriter writer, SpiMidiSection section, int formatVersion)
        {
            long bytesWritten = writer.WriteString(section.FileName);
            bytesWritten += writer.WriteValue64(section.RomSize);

            var beginExtraPosition = 0;
            if (formatVersion > 8)
            {
                // The zero placeholder reserves the size slot; its offset is kept for the patch
                // below.
                beginExtraPosition = (int) writer.BaseStream.Position;
                bytesWritten += writer.WriteValue32(0);
                bytesWritten += writer.WriteValue32(section.Alignment);
                bytesWritten += writer.WriteValue32(section.Padding);
                bytesWritten += writer.WriteValue64(section.PlayTime);
            }

            if (formatVersion > 8)
            {
                bytesWritten += writer.Write(section.ExtraData, 0, section.ExtraData.Length);
                var position = writer.BaseStream.Position;
                writer.BaseStream.Position = beginExtraPosition;
                // The value written is the record's total length from FileName through ExtraData.
                // The patch write is not added to the count, and the saved position is restored so
                // the next record starts after this one.
                writer.WriteValue32(bytesWritten);
                writer.BaseStream.Position = position;
            }

            return bytesWritten;
        }
    }
}
