/*
 * Reads and writes one user-defined-section record: FileName, Alignment and RomSize, then from
 * format version 9 on a 32-bit record size, Padding and trailing ExtraData. The deserializing
 * constructor fills a new SpiUserDefinedSection from the reader's current position and leaves the
 * stream after the record. Serialize writes the same order and patches the size slot once
 * ExtraData is written.
 */
using System.IO;
using System.Linq;
using Quaneno.Bin.Utils;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// NPT spi UserDefinedセクションのRIFFシリアライズ、デシリアライズ処理詳細クラス。
    /// </summary>
    internal class QuanenoRiffSPIUserDefinedSection : AbstractQuanenoRiffSPISection<SpiUserDefinedSection>
    {
        /// <summary>
        /// Shared exception thrown for any read failure and from the null check in the finally
        /// block.
        /// </summary>
        private readonly System.FormatException ErrorMessageException =
            new System.FormatException("not a spi user defined section format.");

        /// <summary>
        /// NPT spi UserDefinedセクションのRIFFシリアライズ処理コンストラクタ。
        /// </summary>
        /// <param name="section"></param>
        /// <param name="formatVersion"></param>
        internal QuanenoRiffSPIUserDefinedSection(SpiUserDefinedSection section, int formatVersion) : base(section,
            formatVersion)
        {
        }

        /// <summary>
        /// NPT spi UserDefinedセクションのRIFFデシリアライズ処理コンストラクタ。
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="formatVersion"></param>
        internal QuanenoRiffSPIUserDefinedSection(BinaryReader reader, int formatVersion) : base(
            new SpiUserDefinedSection(), formatVersion)
        {
            try
            {
                var startPosition = reader.BaseStream.Position;
                Section.FileName = BinFiles.ReadString(reader);
                Section.Alignment = reader.ReadInt32();
                Section.RomSize = reader.ReadInt64();

                // Before version 9 only FileName, Alignment and RomSize are read, with no size
                // field.
                var extraDataSize = formatVersion > 8 ? reader.ReadInt32() : 0;
                if (formatVersion > 8) Section.Padding = reader.ReadInt32();
                if (formatVersion > 8)
                {
                    // Consumed length covers FileName through Padding. Example: a stored size of
                    // 50 with 46 bytes consumed reads 4 bytes of ExtraData; a stored size not
                    // above 46 leaves ExtraData untouched.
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
                if (new object[] {Section.FileName, Section.RomSize}.Any(obj => obj == null))
                    throw ErrorMessageException;
            }
        }

        protected override long Serialize(RiffFileWriter writer, SpiUserDefinedSection section, int formatVersion)
        {
            long bytesWritten = writer.WriteString(section.FileName);
            bytesWritten += writer.WriteValue32(section.Alignment);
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
                // The total from FileName through ExtraData overwrites the placeholder. The patch
                // is not counted again, and the restored position keeps the next record appended
                // after this one.
                writer.WriteValue32(bytesWritten);
                writer.BaseStream.Position = position;
            }

            return bytesWritten;
        }
    }
}
