/*
 * Reads and writes one action-section record: FileName, Name, Label and RomSize, and from format
 * version 9 on a 32-bit record size, Alignment, Padding, PlayTime and trailing ExtraData. The
 * deserializing constructor fills a new SpiActionSection starting at the reader's current position
 * and leaves the stream just past the bytes it consumed. Serialize emits the same order and
 * back-patches the size slot. QuanenoRiffSPIActionSections builds one of these per record in
 * sequence, so each record must consume exactly its own bytes for the next one to line up.
 */
using System.IO;
using System.Linq;
using Quaneno.Bin.Utils;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// NPT spi アクションセクションのRIFFシリアライズ、デシリアライズ処理詳細クラス。
    /// </summary>
    internal class QuanenoRiffSPIActionSection : AbstractQuanenoRiffSPISection<SpiActionSection>
    {
        /// <summary>
        /// Shared exception thrown for any read failure and from the null check in the finally
        /// block.
        /// </summary>
        private readonly System.FormatException ErrorMessageException =
            new System.FormatException("not a spi action section format.");

        /// <summary>
        /// NPT spi アクションセクションのRIFFシリアライズ処理コンストラクタ。
        /// </summary>
        /// <param name="section"></param>
        /// <param name="formatVersion"></param>
        internal QuanenoRiffSPIActionSection(SpiActionSection section, int formatVersion) : base(section,
            formatVersion)
        {
        }

        /// <summary>
        /// NPT spi アクションセクションのRIFFデシリアライズ処理コンストラクタ。
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="formatVersion"></param>
        internal QuanenoRiffSPIActionSection(BinaryReader reader, int formatVersion) : base(new SpiActionSection(),
            formatVersion)
        {
            try
            {
                var startPosition = reader.BaseStream.Position;
                Section.FileName = BinFiles.ReadString(reader);
                Section.Name = BinFiles.ReadString(reader);
                Section.Label = BinFiles.ReadString(reader);
                Section.RomSize = reader.ReadInt64();

                // Unlike the voice sections, where the size field appears from version 2, action
                // records carry it only from version 9; before that extraDataSize is 0 and no
                // ExtraData is read.
                var extraDataSize = formatVersion > 8 ? reader.ReadInt32() : 0;
                if (formatVersion > 8)
                {
                    Section.Alignment = reader.ReadInt32();
                    Section.Padding = reader.ReadInt32();
                    Section.PlayTime = reader.ReadInt64();
                }

                if (formatVersion > 8)
                {
                    // Consumed length runs from FileName through PlayTime, size field included.
                    // Example: a stored size of 64 with 56 bytes consumed reads 8 bytes of
                    // ExtraData.
                    var serializedSize = (int) (reader.BaseStream.Position - startPosition);
                    if (extraDataSize > serializedSize)
                        Section.ExtraData = reader.ReadBytes(extraDataSize - serializedSize);
                }
            }
            catch
            {
                // Any exception from the reader, such as hitting the end of the stream, is
                // replaced by the format exception, so callers see only this type.
                throw ErrorMessageException;
            }
            finally
            {
                if (new object[] {Section.FileName, Section.Name, Section.Label, Section.RomSize}
                    .Any(obj => obj == null)) throw ErrorMessageException;
            }
        }

        protected override long Serialize(RiffFileWriter writer, SpiActionSection section, int formatVersion)
        {
            long bytesWritten = writer.WriteString(section.FileName);
            bytesWritten += writer.WriteString(section.Name);
            bytesWritten += writer.WriteString(section.Label);
            bytesWritten += writer.WriteValue64(section.RomSize);

            var beginExtraPosition = 0;
            if (formatVersion > 8)
            {
                // The zero written here reserves the size slot; its offset is kept so it can be
                // overwritten once the full length is known.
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
                // The patched value is the record's total byte count, matching what the reader
                // measures from startPosition. The patch write is not counted again, and restoring
                // the position keeps the next record appended after this one.
                writer.WriteValue32(bytesWritten);
                writer.BaseStream.Position = position;
            }

            return bytesWritten;
        }
    }
}
