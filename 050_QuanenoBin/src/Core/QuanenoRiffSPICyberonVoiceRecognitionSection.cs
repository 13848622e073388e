/*
 * Reads and writes one voice-recognition-section record: FileName, Alignment, a one-byte Adapt
 * flag, FileChecksum, FileUser and RomSize. From format version 9 on, a 32-bit record size,
 * Padding and trailing ExtraData follow. Unlike the action and MIDI records, Alignment sits near
 * the front in every version, and Padding is the only other version-9 field. The deserializing
 * constructor consumes the record from the reader's current position. Serialize writes the same
 * order and patches the size slot at the end.
 */
using System.IO;
using System.Linq;
using Quaneno.Bin.Utils;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// NPT spi Cyberon音声認識セクションのRIFFシリアライズ、デシリアライズ処理詳細クラス。
    /// </summary>
    internal class QuanenoRiffSPICyberonVoiceRecognitionSection :
        AbstractQuanenoRiffSPISection<SpiCyberonVoiceRecognitionSection>
    {
        /// <summary>
        /// Shared exception thrown for any read failure and from the null check in the finally
        /// block.
        /// </summary>
        private readonly System.FormatException ErrorMessageException =
            new System.FormatException("not a spi cyberon voice recognition section format.");

        /// <summary>
        /// NPT spi Cyberon音声認識セクションのRIFFシリアライズ処理コンストラクタ。
        /// </summary>
        /// <param name="section"></param>
        /// <param name="formatVersion"></param>
        internal QuanenoRiffSPICyberonVoiceRecognitionSection(SpiCyberonVoiceRecognitionSection section,
            int formatVersion) : base(section, formatVersion)
        {
        }

        /// <summary>
        /// NPT spi Cyberon音声認識セクションのRIFFデシリアライズ処理コンストラクタ。
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="formatVersion"></param>
        internal QuanenoRiffSPICyberonVoiceRecognitionSection(BinaryReader reader,
            int formatVersion) : base(new SpiCyberonVoiceRecognitionSection(),
            formatVersion)
        {
            try
            {
                var startPosition = reader.BaseStream.Position;
                Section.FileName = BinFiles.ReadString(reader);
                Section.Alignment = reader.ReadInt32();
                // The single byte is mapped to Adapt, with nonzero read as Enabled; the writer below
                // stores this flag and must stay consistent with this mapping.
                Section.Adapt = reader.ReadByte() != 0
                    ? Options.SwitchType.Enabled
                    : Options.SwitchType.Disabled;
                Section.FileChecksum = BinFiles.ReadString(reader);
                Section.FileUser = BinFiles.ReadString(reader);
                Section.RomSize = reader.ReadInt64();

                // Versions up to 8 stop after RomSize; no size field, Padding or ExtraData is read
                // for them.
                var extraDataSize = formatVersion > 8 ? reader.ReadInt32() : 0;
                if (formatVersion > 8) Section.Padding = reader.ReadInt32();

                if (formatVersion > 8)
                {
                    // Consumed length runs from FileName through Padding. Example: a stored size
                    // of 70 with 66 bytes consumed reads 4 bytes of ExtraData; a size not above 66
                    // leaves ExtraData untouched.
                    var serializedSize = (int) (reader.BaseStream.Position - startPosition);
                    if (extraDataSize > serializedSize)
                        Section.ExtraData = reader.ReadBytes(extraDataSize - serializedSize);
                }
            }
            catch
            {
                // Any reader exception, including one thrown while mapping the Adapt byte, is
                // replaced by the format exception.
                throw ErrorMessageException;
            }
            finally
            {
                // The check lists FileName and RomSize; FileChecksum and FileUser are not in it.
                if (new object[] {Section.FileName, Section.RomSize}.Any(obj => obj == null))
                    throw ErrorMessageException;
            }
        }

        protected override long Serialize(RiffFileWriter writer, SpiCyberonVoiceRecognitionSection section,
            int formatVersion)
        {
            long bytesWritten = writer.WriteString(section.FileName);
            bytesWritten += writer.WriteValue32(section.Alignment);
            // Adapt is passed as the result of comparing with Enabled, so any SwitchType value
            // other than Enabled is written as false.
            bytesWritten += writer.WriteValue8(section.Adapt == Options.SwitchType.Enabled);
            bytesWritten += writer.WriteString(section.FileChecksum);
            bytesWritten += writer.WriteString(section.FileUser);
            bytesWritten += writer.WriteValue64(section.RomSize);

            var beginExtraPosition = 0;
            if (formatVersion > 8)
            {
                // The zero placeholder reserves the size slot at this offset until the total
                // length is known.
                beginExtraPosition = (int) writer.BaseStream.Position;
                bytesWritten += writer.WriteValue32(0);
                bytesWritten += writer.WriteValue32(section.Padding);
            }


            if (formatVersion > 8)
            {
                bytesWritten += writer.Write(section.ExtraData, 0, section.ExtraData.Length);
                var position = writer.BaseStream.Position;
                writer.BaseStream.Position = beginExtraPosition;
                // The total from FileName through ExtraData is written back into the placeholder.
                // The patch is not counted again, and the saved position is restored so later
                // writes follow the record.
                writer.WriteValue32(bytesWritten);
                writer.BaseStream.Position = position;
            }

            return bytesWritten;
        }
    }
}
