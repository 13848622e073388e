/*
 * Reads and writes one voice-tag-section record with the same layout as the record section:
 * Alignment and RomSize, then from format version 9 on a 32-bit record size, Padding and trailing
 * ExtraData. The deserializing constructor fills a new SpiVoiceTagSection from the reader's
 * current position. Serialize writes the same order and patches the size slot with the total.
 */
using System.IO;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// NPT spi VoiceTagセクションのRIFFシリアライズ、デシリアライズ処理詳細クラス。
    /// </summary>
    internal class QuanenoRiffSPIVoiceTagSection : AbstractQuanenoRiffSPISection<SpiVoiceTagSection>
    {
        /// <summary>
        /// Shared exception thrown for any read failure and from the null check in the finally
        /// block.
        /// </summary>
        private readonly System.FormatException ErrorMessageException =
            new System.FormatException("not a spi VoiceTag section format.");

        /// <summary>
        /// NPT spi VoiceTagセクションのRIFFシリアライズ処理コンストラクタ。
        /// </summary>
        /// <param name="section"></param>
        /// <param name="formatVersion"></param>
        internal QuanenoRiffSPIVoiceTagSection(SpiVoiceTagSection section, int formatVersion) : base(section,
            formatVersion)
        {
        }

        /// <summary>
        /// NPT spi VoiceTagセクションのRIFFデシリアライズ処理コンストラクタ。
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="formatVersion"></param>
        internal QuanenoRiffSPIVoiceTagSection(BinaryReader reader, int formatVersion) : base(new SpiVoiceTagSection(),
            formatVersion)
        {
            try
            {
                var startPosition = reader.BaseStream.Position;
                Section.Alignment = reader.ReadInt32();
                Section.RomSize = reader.ReadInt64();

                // Versions up to 8 read only Alignment and RomSize.
                var extraDataSize = formatVersion > 8 ? reader.ReadInt32() : 0;

                if (formatVersion > 8)
                    Section.Padding = reader.ReadInt32();

                if (formatVersion > 8)
                {
                    // For version 9 the parsed part is 4 + 8 + 4 + 4 = 20 bytes (Alignment,
                    // RomSize, size, Padding). A stored size of 24 reads 4 bytes of ExtraData; 20
                    // or less reads none.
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
                if (new object[] {Section.RomSize}.Any(obj => obj == null)) throw ErrorMessageException;
            }
        }

        protected override long Serialize(RiffFileWriter writer, SpiVoiceTagSection section, int formatVersion)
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
                // The total from Alignment through ExtraData overwrites the placeholder. The patch
                // is not counted again, and the saved position is restored so later writes follow
                // the record.
                writer.WriteValue32(bytesWritten);
                writer.BaseStream.Position = position;
            }

            return bytesWritten;
        }
    }
}
