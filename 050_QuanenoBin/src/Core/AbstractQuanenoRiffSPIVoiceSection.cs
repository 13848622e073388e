/*
 * Reads and writes one voice-section record, field by field, from a BinaryReader in the
 * deserializing constructor and back out in Serialize. Both sides use one order: FileName,
 * SampleRate, PlaySpeed, Factor and RomSize; then a 32-bit record size from format version 2 on;
 * then Alignment, Padding and PlayTime from version 9 on; then ExtraData. Serialize writes a zero
 * into the size slot and patches it once the total is known. The reader compares that total with
 * what it has consumed and keeps any unparsed trailing bytes as ExtraData.
 */
using System.IO;
using System.Linq;
using Quaneno.Bin.Utils;
using Quaneno.Core;

namespace Quaneno.Bin.Core;

/// <summary>
/// NPT spi ボイスセクションの抽象化クラス。
/// </summary>
/// <typeparam name="T">SPIボイスセクションエンティティクラス。</typeparam>
internal abstract class AbstractQuanenoRiffSPIVoiceSection<T> : AbstractQuanenoRiffSPISection<T>
    where T : SpiVoiceSection
{
    /// <summary>
    /// Single instance thrown from both the catch and the null check in the finally, so every read
    /// failure reaches the caller as this FormatException whatever the underlying cause was.
    /// </summary>
    private readonly System.FormatException
        ErrorMessageException = new("not a spi voice section format.");

    /// <summary>
    /// NPT spi ボイスセクションのRIFFシリアライズ、デシリアライズ処理抽象化メソッド。
    /// </summary>
    /// <param name="section"></param>
    /// <param name="formatVersion"></param>
    protected AbstractQuanenoRiffSPIVoiceSection(T section, int formatVersion) : base(section, formatVersion)
    {
    }

    protected AbstractQuanenoRiffSPIVoiceSection(T section, BinaryReader reader, int formatVersion) : base(section,
        formatVersion)
    {
        try
        {
            var startPosition = reader.BaseStream.Position;
            Section.FileName = BinFiles.ReadString(reader);
            Section.SampleRate = reader.ReadInt32();
            Section.PlaySpeed = reader.ReadInt32();
            Section.Factor = BinFiles.ReadString(reader);
            Section.RomSize = reader.ReadInt64();

            // Version 1 and below carry no size field, so extraDataSize stays 0 and the ExtraData
            // branch is skipped.
            var extraDataSize = formatVersion > 1 ? reader.ReadInt32() : 0;
            if (formatVersion > 8)
            {
                Section.Alignment = reader.ReadInt32();
                Section.Padding = reader.ReadInt32();
                Section.PlayTime = reader.ReadInt64();
            }

            if (formatVersion > 1)
            {
                // Consumed length counts from FileName onward, including the size field itself.
                // Example: a stored size of 60 with 52 bytes consumed leaves 8 bytes, which are
                // read as ExtraData. A size not above the consumed count leaves ExtraData
                // untouched.
                var serializedSize = (int) (reader.BaseStream.Position - startPosition);
                if (extraDataSize > serializedSize)
                    Section.ExtraData = reader.ReadBytes(extraDataSize - serializedSize);
            }
        }
        catch
        {
            throw ErrorMessageException;
        }
        finally
        {
            if (new object[] {Section.FileName, Section.SampleRate, Section.PlaySpeed, Section.Factor, Section.RomSize}
                .Any(obj => obj == null)) throw ErrorMessageException;
        }
    }

    protected override long Serialize(RiffFileWriter writer, T section, int formatVersion)
    {
        long bytesWritten = writer.WriteString(section.FileName);
        bytesWritten += writer.WriteValue32(section.SampleRate);
        bytesWritten += writer.WriteValue32(section.PlaySpeed);
        bytesWritten += writer.WriteString(section.Factor);
        bytesWritten += writer.WriteValue64(section.RomSize);

        var beginExtraPosition = 0;
        if (formatVersion > 1)
        {
            // The offset of the size slot is remembered so the zero placeholder written next can
            // be overwritten after ExtraData.
            beginExtraPosition = (int) writer.BaseStream.Position;
            bytesWritten += writer.WriteValue32(0);
        }

        if (formatVersion > 8)
        {
            bytesWritten += writer.WriteValue32(section.Alignment);
            bytesWritten += writer.WriteValue32(section.Padding);
            bytesWritten += writer.WriteValue64(section.PlayTime);
        }

        if (formatVersion > 1)
        {
            bytesWritten += writer.Write(section.ExtraData, 0, section.ExtraData.Length);
            var position = writer.BaseStream.Position;
            writer.BaseStream.Position = beginExtraPosition;
            // The patched value is the running total from FileName through ExtraData, the same
            // span the reader measures from its start position. This write is not added to
            // bytesWritten because it overwrites the already counted placeholder. Restoring the
            // position afterwards makes following writes append after the record.
            writer.WriteValue32(bytesWritten);
            writer.BaseStream.Position = position;
        }

        return bytesWritten;
    }
}
