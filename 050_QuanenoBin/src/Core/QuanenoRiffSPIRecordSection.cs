/*
 * Reads and writes one record-section entry, which has no file name: Alignment and RomSize, then
 * from format version 9 on a 32-bit record size, Padding and trailing ExtraData. The deserializing
 * constructor fills a new SpiRecordSection from the reader's current position. Serialize writes
 * the same order and patches the size slot with the final total.
 */
using System.IO;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// NPT spi Recordセクションのセクションのシリアライズ、デシリアライズ処理。
    /// </summary>
    internal class QuanenoRiffSPIRecordSection : AbstractQuanenoRiffSPISection<SpiRecordSection>
    {
        /// <summary>
        /// Shared exception thrown for any read failure and from the null check in the finally
        /// block.
        /// </summary>
        private readonly System.FormatException ErrorMessageException =
            new System.FormatException("not a spi record section format.");

        /// <summary>
        /// NPT spi Recordセクションのシリアライズ処理コンストラクタ。
        /// </summary>
        /// <param name="section"></param>
        /// <param name="formatVersion"></param>
        internal QuanenoRiffSPIRecordSection(SpiRecordSection section, int formatVersion) : base(section,
            formatVersion)
        {
        }

        /// <summary>
        /// NPT spi Recordセクションのデシリアライズ処理コンストラクタ。
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="formatVersion"></param>
        internal QuanenoRiffSPIRecordSection(BinaryReader reader, int formatVersion) : base(new SpiRecordSection(),
            formatVersion)
        {
            try
            {
                var startPosition = reader.BaseStream.Position;
                // The record has no strings, so its parsed part has a fixed length per version.
                Section.Alignment = reader.ReadInt32();
                Section.RomSize = reader.ReadInt64();

                var extraDataSize = formatVersion > 8 ? reader.ReadInt32() : 0;
                if (formatVersion > 8) Section.Padding = reader.ReadInt32();
                if (formatVersion > 8)
                {
                    // For version 9 the parsed part is 4 (Alignment) + 8 (RomSize) + 4 (size) + 4
                    // (Padding) = 20 bytes. A stored size of 20 means no ExtraData; 28 reads 8
                    // bytes of ExtraData.
                    var serializedSize = (int) (reader.BaseStream.Position - startPosition);
                    if (extraDataSize > serializedSize)
                        Section.ExtraData = reader.ReadBytes(extraDataSize - serializedSize);
                }
            }
            catch
            {
                // Any reader exception is replaced by the format exception.
                throw ErrorMessageException;
            }
            finally
            {
                if (new object[] {Section.RomSize}.Any(obj => obj == null))
                    throw ErrorMessageException;
            }
        }

        protected override long Serialize(RiffFileWriter writer, SpiRecordSection section, int formatVersion)
        {
            long bytesWritten = writer.WriteValue32(section.Alignment);
            bytesWritten += writer.WriteValue64(section.RomSize);

            var beginExtraPosition = 0;

            if (formatVersion > 8)
            {
                // The zero placeholder reserves the size slot; its offset is kept for the patch
                // below.
                beginExtraPosition = (int) writer.BaseStream.Position;
                bytesWritten += writer.WriteValue32(0);
                bytesWritten += writer.WriteValue32(section.Padding);
            }

            if (formatVersion > 8)
            {
                bytesWritten += writer.Write(section.ExtraData, 0, section.ExtraData.Length);
                var position = writer.BaseStream.Position;
                writer.BaseStream.Position = beginExtraPosition;
                // The total from Alignment through ExtraData replaces the placeholder. The patch
                // is not counted again, and the saved position is restored so later writes follow
                // the record.
                writer.WriteValue32(bytesWritten);
                writer.BaseStream.Position = position;
            }

            return bytesWritten;
        }
    }
}
