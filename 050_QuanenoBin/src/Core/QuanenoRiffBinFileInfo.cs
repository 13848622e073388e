/*
 * Reads and writes the main info chunk of a bin file. The chunk is a versioned record of a chip
 * name, checksum strings, a chip series, a client string, limit and license flags, a checksum
 * version, a release type and any trailing bytes. The reading constructor seeks to the chunk and
 * reads fields according to BinFileFormatVer. It then sets the chunk's EndChunk flag and puts the
 * reader back where it was, so the caller's scan continues from the same place. Serialize writes
 * every field in a fixed order whatever the version, and the nested converter maps release types
 * to single bytes in both directions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Quaneno.Bin.Utils;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffBinFileInfo : IRiffFormatSerializable
    {
        /// <summary>
        /// Starts as a new BinFileInfo so the reading constructor can assign fields onto it one by
        /// one.
        /// </summary>
        public BinFileInfo BinFileInfo { get; internal set; } = new BinFileInfo();
        internal QuanenoRiffBinFileInfo(BinFileInfo binFileInfo)
        {
            BinFileInfo = binFileInfo;
        }
        /// <summary>
        /// Each instance holds one exception object, and every read failure or failed check in the
        /// reading constructor throws that same object.
        /// </summary>
        private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno bin file format.");
        internal QuanenoRiffBinFileInfo(BinaryReader reader, RiffChunk infoChunk)
        {
            try
            {
                // The caller's position is saved here and restored at the end of the success path,
                // so reading this chunk does not move the surrounding scan.
                long savePosition = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;
                BinFileInfo.BinFileFormatVer = reader.ReadInt32();
                BinFileInfo.Chip = BinFiles.ReadString(reader);
                BinFileInfo.Checksum = BinFiles.ReadString(reader);
                // Both series fields start with the stored value; for version 3 and above
                // ChipSeries may be replaced below, while OriginalChipSeries keeps what the file
                // held.
                BinFileInfo.OriginalChipSeries = ReadSeries(reader);
                BinFileInfo.ChipSeries = BinFileInfo.OriginalChipSeries;
                BinFileInfo.Client = BinFiles.ReadString(reader);
                // Any nonzero int reads as true; License stays false unless a version 2 or later
                // record supplies the license fields.
                BinFileInfo.Limit = reader.ReadInt32() != 0;
                BinFileInfo.License = false;
                if (BinFileInfo.BinFileFormatVer > 1)
                {
                    // A version 2 record can end right after Limit. When it does and the chip
                    // resolves to a Micron mask ROM outside the MicronNAND family, the license
                    // reads are skipped. For example, such a record for a non-NAND Micron chip
                    // leaves License false and LicenseChecksum unread.
                    var skip = false;
                    // Phase1のデータ（不完全）の場合はスルー
                    if (BinFileInfo.BinFileFormatVer == 2 && reader.BaseStream.Position == infoChunk.StreamPosition + infoChunk.Length)
                    {
                        // The as-cast yields null for a body that is not an IMicronMaskRom, and
                        // that leaves skip false.
                        var maskRom = MaskRomManager.GetBody(BinFileInfo.Chip) as IMicronMaskRom;
                        if (maskRom != null && maskRom.Family != ChipFamily.MicronNAND)
                        {
                            skip = true;
                        }
                    }
                    if (skip == false)
                    {
                        BinFileInfo.License = reader.ReadInt32() != 0;
                        BinFileInfo.LicenseChecksum = BinFiles.ReadString(reader);
                    }
                }
                if (BinFileInfo.BinFileFormatVer > 2)
                {
                    // From version 3, an Empty series is replaced with MicronNAND when the chip's
                    // mask ROM reports that family; any other chip keeps Empty and is rejected in
                    // the finally block.
                    if (BinFileInfo.ChipSeries == ChipSeries.Empty)
                    {
                        var maskRom = MaskRomManager.GetBody(BinFileInfo.Chip);
                        if (maskRom != null && maskRom.Family == ChipFamily.MicronNAND)
                        {
                            BinFileInfo.ChipSeries = ChipSeries.MicronNAND;
                        }
                    }
                }
                if (BinFileInfo.BinFileFormatVer > 3)
                {
                    // Fields are read only for versions newer than the one that introduced them,
                    // so older records keep the defaults of these properties.
                    BinFileInfo.CodeChecksumVersion = reader.ReadInt32();
                }
                if (BinFileInfo.BinFileFormatVer > 4)
                {
                    BinFileInfo.ReleaseType = ReleaseTypeConverter.Convert(reader.ReadByte());
                }
                // Bytes left in the chunk after the known fields are kept in ExtraData, and
                // Serialize appends them after the known fields.
                if (reader.BaseStream.Position < infoChunk.StreamPosition + infoChunk.Length)
                {
                    BinFileInfo.ExtraData = reader.ReadBytes((int)(infoChunk.StreamPosition + infoChunk.Length - reader.BaseStream.Position));
                }

                infoChunk.EndChunk = true;
                reader.BaseStream.Position = savePosition;
            }
            catch
            {
                // Any exception from the reads, including running past the end of the stream,
                // reaches callers only as the format exception.
                throw ErrorMessageException;
            }
            finally
            {
                // This runs after success and after a failure alike: a null required string or an
                // Empty series rejects the record, and a throw here replaces any exception already
                // on its way out of the catch.
                if (new object[] { BinFileInfo.Chip, BinFileInfo.Checksum, BinFileInfo.ExCodeChecksum, BinFileInfo.Client }.Any(obj => obj == null))
                {
                    throw ErrorMessageException;
                }
                if (BinFileInfo.ChipSeries == ChipSeries.Empty)
                {
                    throw ErrorMessageException;
                }
            }
        }

        /// <summary>
        /// Returns the ChipSeries member whose numeric value equals the stored int; an unmatched
        /// number yields default(ChipSeries), which is the value 0.
        /// </summary>
        private static ChipSeries ReadSeries(BinaryReader reader)
        {
            var seriesNumber = reader.ReadInt32();
            return Enum.GetValues(typeof(ChipSeries)).Cast<ChipSeries>().FirstOrDefault(chipSeries => (int)chipSeries == seriesNumber);
        }

        /// <summary>
        /// Returns the sum of the byte counts the writer calls report. Fields are written
        /// unconditionally in this order, and ExtraData must be non-null.
        /// </summary>
        public long Serialize(RiffFileWriter writer)
        {
            return writer.WriteValue32(BinFileInfo.BinFileFormatVer) +
                writer.WriteString(BinFileInfo.Chip) +
                writer.WriteString(BinFileInfo.ExCodeChecksum) +
                writer.WriteValue32((int)BinFileInfo.ChipSeries) +
                writer.WriteString(BinFileInfo.Client) +
                writer.WriteValue32(BinFileInfo.Limit) +
                writer.WriteValue32(BinFileInfo.License) +
                writer.WriteString(BinFileInfo.LicenseChecksum) +
                writer.WriteValue32(BinFileInfo.CodeChecksumVersion) +
                writer.WriteValue8(ReleaseTypeConverter.Convert(BinFileInfo.ReleaseType)) +
                writer.Write(BinFileInfo.ExtraData, 0, BinFileInfo.ExtraData.Length);
        }


        /// <summary>
        /// Two-way table between ProductReleaseType and its stored byte; anything not in the table
        /// falls back to SamplingData, byte 0.
        /// </summary>
        private static class ReleaseTypeConverter
        {
            private static readonly Dictionary<ProductReleaseType, byte> COLLECTION = new Dictionary<ProductReleaseType, byte>()
            {
                { ProductReleaseType.SamplingData, 0 },
                { ProductReleaseType.CommercialData, 1 },
            };
            private static ProductReleaseType DEFAULT_VALUE { get { return ProductReleaseType.SamplingData; } }

            internal static byte Convert(ProductReleaseType value)
            {
                // An enum value missing from the table is written as the default's byte, 0.
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            }
            internal static ProductReleaseType Convert(byte value)
            {
                // Reverse lookup by linear search: byte 1 gives CommercialData, while byte 7 gives
                // SamplingData.
                if (COLLECTION.ContainsValue(value))
                {
                    foreach (var keyValue in COLLECTION)
                    {
                        if (keyValue.Value == value)
                        {
                            return keyValue.Key;
                        }
                    }
                }
                return DEFAULT_VALUE;
            }
        }
    }
}
