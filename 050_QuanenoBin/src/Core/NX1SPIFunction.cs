/*
 * Rebuilds an SPI flash image in three parts: the first 1024 bytes of the source are kept as a
 * boot and header block, an optional XIP blob goes right after it and is padded to a 4096-byte
 * boundary, and the program data found through the header is appended after that. XIPDataChange
 * runs the whole process. It rewrites the header's length and start fields, the XIP byte sum and
 * the MD5-derived feature value. When the image's alignment flag is set and the program carries a
 * user-defined section table, it calls AdjustmentUserDefinedSection. That helper moves the
 * sections so each starts on its required alignment in final flash positions, then patches every
 * address that pointed at a moved section. Multi-byte fields go through BinaryReader and
 * BinaryWriter, which use little-endian order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace Quaneno.Bin.Core
{
    internal static class NX1SPIFunction
    {
        /// <summary>
        /// Size of the boot block that is copied unchanged to the front of every output; the header
        /// fields below are offsets inside it.
        /// </summary>
        internal const int                          SPI_FLASH_BOOT_SIZE                     = 1024;
        internal const int                          SPI_FLASH_ID_ADDRESS                    = 996;
        internal const uint                         SPI_FLASH_ID                            = 0x4953A26C;

        /// <summary>
        /// Three-byte byte sum of the relocated program data; XIPDataChange writes it only when it
        /// relocates user-defined sections.
        /// </summary>
        internal const int                          SPI_FLASH_DATA_PROGRAM_CHECKSUM_ADDRESS = 976;
        internal const int                          SPI_FLASH_DATA_START_ADDRESS            = 1020;
        /// <summary>
        /// The program length at 1016 is read and written first and the start at 1020 right after
        /// it, so the pair must stay adjacent.
        /// </summary>
        internal const int                          SPI_FLASH_DATA_LENGTH_ADDRESS           = 1016;

        /// <summary>
        /// Three-byte fields: the XIP byte sum at 973 and its feature value at 988. The XIP length
        /// at 1008 is followed by the XIP start at 1012, and both are written as one pair.
        /// </summary>
        internal const int                          SPI_FLASH_XIP_PROGRAM_CHECKSUM_ADDRESS  = 973;
        internal const int                          SPI_FLASH_XIP_FEATURE_ADDRESS           = 988;
        internal const int                          SPI_FLASH_XIP_START_ADDRESS             = 1012;
        internal const int                          SPI_FLASH_XIP_LENGTH_ADDRESS            = 1008;

        internal const int                          SPI_FLASH_PROGRAM_START_ADDRESS         = 1004;
        internal const int                          SPI_FLASH_PROGRAM_LENGTH_ADDRESS        = 1000;

        /// <summary>
        /// Two-byte count of 8 KiB units; zero turns off the size check in XIPDataChange.
        /// </summary>
        internal const int                          SPI_FLASH_MAX_FLASH_SIZE_ADDRESS        = 994;

        internal const int                          SPI_FLASH_PAIRING_CODE_ADDRESS          = 979;
        internal const int                          SPI_FLASH_OPTION_FLAG_ADDRESS           = 987;

        internal const int                          SPI_FLASH_BOOT_CODE_END_ADDRESS         = 973;

        internal const int                          SPI_FLASH_BASE_INFORMATION_ADDRESS      = 0;
        internal const int                          SPI_FLASH_TIMBRE_LIBRARY_ADDRESS        = 6;
        /// <summary>
        /// Offset within the program data of a 4-byte pointer to the user-defined section table.
        /// </summary>
        internal const int                          SPI_FLASH_USER_DEFINED_DATA_TABLE_ADDRESS = 10;
        /// <summary>
        /// Offset within the program data where the event entry list scanned by
        /// AdjustmentUserDefinedSection begins.
        /// </summary>
        internal const int                          SPI_FLASH_SENTENCE_START_ADDRESS        = 16;

        /// <summary>
        /// Byte offset 1 of the source image holds option bits; the bit with value 4 turns on
        /// section alignment in XIPDataChange.
        /// </summary>
        internal const int                          SPI_FLASH_ALIGNMENT_FLAG_ADDRESS        = 1;
        internal const byte                         SPI_FLASH_ALIGNMENT_FLAG                = 4;

        /// <summary>
        /// The XIP blob plus its extra padding is rounded up to a multiple of this size, so the
        /// program data starts on that boundary.
        /// </summary>
        internal const int                          XIP_PADDING                             = 4096;

        /// <summary>
        /// Derives a 24-bit value from the MD5 of the bytes: each of the 16 digest bytes is shifted
        /// left by its index mod 3 (0, 1 or 2) and the results are summed. For example, digest byte
        /// 0x10 at index 2 adds 0x40. The sum is at most 255 × 36 = 9180, so it fits the three
        /// bytes the caller stores.
        /// </summary>
        internal static uint CalculationFeature(byte[] bytes)
        {
            var result = 0U;

            using (var md5 = new MD5CryptoServiceProvider())
            {
                var checkBuffer = md5.ComputeHash(bytes);

                for (int i = 0; i < checkBuffer.Length; i++)
                {
                    result += (uint)((checkBuffer[i] & 0xFFU) << (i % 3));
                }
            }

            return (result & 0xFFFFFFU);
        }

        /// <summary>
        /// Rebuilds program data so each user-defined section starts on its alignment in absolute
        /// flash terms, where offset is the position the program data will occupy in the final
        /// image. The table is a 2-byte count, then count × (1 byte + 4-byte address), then a
        /// skipped 4-byte field, then count × (2-byte alignment minus one + 4-byte ROM size),
        /// giving 2 + 4 + 11 × count bytes. Copied are the header through the table end, each
        /// section's ROM-size bytes, and everything after the last section.
        /// </summary>
        internal static byte[] AdjustmentUserDefinedSection(byte[] sourceSPIData, int offset, uint userDefinedSectionTableAddress, int userDefinedSectionCount)
        {
            using (var reader = new BinaryReader(new MemoryStream(sourceSPIData)))
            using (var writer = new BinaryWriter(new MemoryStream()))
            {
                // Copies the program data from its start through the end of the section table; the
                // table addresses and event entries inside it are patched later at the same
                // offsets.
                byte[]                  headerData      = new byte[userDefinedSectionTableAddress + 2 + 4 + (userDefinedSectionCount * 11)];
                reader.BaseStream.Position  = 0;
                reader.Read(headerData, 0,  headerData.Length);
                writer.Write(headerData);

                reader.BaseStream.Position = 0;
                // The first 2 bytes of the program data give the number of 4-byte event entries
                // that begin at offset 16.
                ushort testAreaInfoCount    = reader.ReadUInt16();

                reader.BaseStream.Position = SPI_FLASH_SENTENCE_START_ADDRESS;

                var                     performanceEventAddressTable = new List<Tuple<long, uint, uint>>();
                var                     hardwareEventAddressTable    = new List<Tuple<long, uint, uint>>();
                for (int i = 0; i < testAreaInfoCount; i++)
                {
                    uint                testAreaInfo = reader.ReadUInt32();
                    // The top 4 bits of an entry are its type: type 9 entries are skipped, type 0
                    // entries hold the address of a sub-list, and any other type holds a 28-bit
                    // address.
                    var                 testAreaType = (testAreaInfo >> 28) & 0xF;
                    if (testAreaType == 9)
                    {
                        continue;
                    }

                    if (testAreaType == 0)
                    {
                        // Saves the main list position, because the sub-list is read at another
                        // offset; the position is restored after the loop.
                        var             position = reader.BaseStream.Position;
                        reader.BaseStream.Position  = testAreaInfo;
                        bool            finish      = false;
                        while (!finish)
                        {
                            testAreaInfo            = reader.ReadUInt32();
                            testAreaType            = (testAreaInfo >> 28) & 0xF;
                            // In a sub-list, bit 27 marks the last entry, so only 27 bits remain
                            // for the address and the top 5 bits are kept as flags.
                            finish                  = (testAreaInfo >> 27 & 1) != 0;
                            switch (testAreaType)
                            {
                                case 0:
                                case 9:
                                    break;
                                default:
                                    // Records the entry's own offset (position minus the 4 bytes
                                    // just read), its flag bits and its address; sub-list entries
                                    // of type 0 or 9 are not recorded.
                                    hardwareEventAddressTable.Add(Tuple.Create(reader.BaseStream.Position - 4, (testAreaInfo & 0xF8000000U), (testAreaInfo & 0x7FFFFFFU)));
                                    break;
                            }
                        }
                        reader.BaseStream.Position  = position;
                    }
                    else
                    {
                        performanceEventAddressTable.Add(Tuple.Create(reader.BaseStream.Position - 4, (testAreaInfo & ((uint)0xF0000000)), (testAreaInfo & ((uint)0x0FFFFFFF))));
                    }
                }

                var                         resultSpiUserDefinedSectionHeaders = new List<SpiUserDefinedSection>();
                for (int i = 0; i < userDefinedSectionCount; i++)
                {
                    resultSpiUserDefinedSectionHeaders.Add(new SpiUserDefinedSection());
                }

                // Walks the address list: each address follows a 1-byte field that is read and
                // discarded.
                reader.BaseStream.Position  = userDefinedSectionTableAddress + 2;
                for (int i = 0; i < userDefinedSectionCount; i++)
                {
                    reader.ReadByte();
                    resultSpiUserDefinedSectionHeaders[i].Address = reader.ReadInt32();
                }

                // Skips the 4-byte field between the address list and the alignment and size list.
                reader.ReadInt32();
                for (int i = 0; i < userDefinedSectionCount; i++)
                {
                    // The stored alignment is one less than the real value, so a stored 0 means 1
                    // (no alignment) and 4095 means 4096.
                    resultSpiUserDefinedSectionHeaders[i].Alignment = reader.ReadUInt16() + 1;
                    resultSpiUserDefinedSectionHeaders[i].RomSize   = reader.ReadInt32();
                }

                var                         resultSpiUserDefinedSectionHeaderList = new List<SpiUserDefinedSection>();
                foreach (var                userDefinedSectionHeader in resultSpiUserDefinedSectionHeaders)
                {
                    var                     newSectionHeader     = new SpiUserDefinedSection();
                    // The parameter is reused as the section buffer; the reader keeps reading the
                    // original data through its own stream.
                    sourceSPIData           = new byte[userDefinedSectionHeader.RomSize];
                    reader.BaseStream.Position      = userDefinedSectionHeader.Address;
                    reader.Read(sourceSPIData,      0, sourceSPIData.Length);

                    byte[]                  endData = new byte[0];
                    // For the last section, everything after it up to the end of the source is
                    // captured so that trailing data is kept.
                    if (resultSpiUserDefinedSectionHeaderList.Count == resultSpiUserDefinedSectionHeaders.Count - 1)
                    {
                        endData = new byte[reader.BaseStream.Length - reader.BaseStream.Position];
                        reader.Read(endData, 0, endData.Length);
                    }

                    if (userDefinedSectionHeader.Alignment > 1)
                    {
                        // Pads with 0xFF until the absolute flash position is aligned. With offset
                        // 5120, alignment 4096 and 3000 bytes written, (3000 + 5120) mod 4096 =
                        // 4024, so 72 bytes are added and the section starts at 3072.
                        while ((writer.BaseStream.Length + offset) % userDefinedSectionHeader.Alignment != 0)
                        {
                            writer.Write((byte)0xFF);
                        }
                    }
                    // Stored relative to the start of the program data, without offset, which is
                    // how the table and the event entries address sections.
                    newSectionHeader.Address    = writer.BaseStream.Length;
                    writer.Write(sourceSPIData);
                    if (resultSpiUserDefinedSectionHeaderList.Count == userDefinedSectionCount - 1)
                    {
                        writer.Write(endData);
                    }
                    resultSpiUserDefinedSectionHeaderList.Add(newSectionHeader);
                }

                for (int i = 0; i < resultSpiUserDefinedSectionHeaderList.Count; i++)
                {
                    // Rewrites each 4-byte address in place, skipping the 2-byte count and the
                    // 1-byte field before each 5-byte entry.
                    writer.BaseStream.Position  = userDefinedSectionTableAddress + 2 + (i * 5) + 1;
                    writer.Write((int)(resultSpiUserDefinedSectionHeaderList[i].Address));
                }

                foreach (var address in performanceEventAddressTable)
                {
                    // An entry is matched by comparing its address with the old section addresses,
                    // searching from the last section down and stopping at the first match;
                    // entries with no match keep their copied value.
                    for (int i = userDefinedSectionCount - 1; i >= 0; i--)
                    {
                        if (resultSpiUserDefinedSectionHeaders[i].Address == address.Item3)
                        {
                            writer.BaseStream.Position  = address.Item1;
                            writer.Write((uint)(address.Item2 | (resultSpiUserDefinedSectionHeaderList[i].Address & 0xFFFFFFF)));
                            break;
                        }
                    }
                }

                foreach (var address in hardwareEventAddressTable)
                {
                    for (int i = userDefinedSectionCount - 1; i >= 0; i--)
                    {
                        if (resultSpiUserDefinedSectionHeaders[i].Address == address.Item3)
                        {
                            writer.BaseStream.Position  = address.Item1;
                            // Sub-list entries keep their 5 flag bits and get a 27-bit address.
                            writer.Write((uint)(address.Item2 | (resultSpiUserDefinedSectionHeaderList[i].Address & 0x7FFFFFF)));
                            break;
                        }
                    }
                }

                // Copies the whole output stream into the returned array.
                var                     resultBytes = new byte[writer.BaseStream.Length];
                writer.BaseStream.Position = 0;
                writer.BaseStream.Read(resultBytes, 0, resultBytes.Length);
                return resultBytes;
            }
        }

        /// <summary>
        /// Builds the output image from the boot block, then the optional XIP blob aligned to 4096
        /// bytes, then the program data, and updates the header fields that point at each part.
        /// padding adds that many 0xFF bytes after the XIP blob, before the page rounding. While
        /// ignoreMaxFlashSize stays at its default of true, the size limit in the header is not
        /// checked.
        /// </summary>
        internal static byte[] XIPDataChange(byte[] sourceData, byte[] xipData, uint padding = 0, bool ignoreMaxFlashSize = true)
        {
            using (var reader = new BinaryReader(new MemoryStream(sourceData)))
            using (var memoryStream = new MemoryStream())
            using (var writer = new BinaryWriter(memoryStream))
            {
                // The boot block is written first, so the header fields written later overwrite
                // only their own bytes.
                var                     bootData = new byte[SPI_FLASH_BOOT_SIZE];
                reader.BaseStream.Position  = 0;
                reader.Read(bootData,   0, bootData.Length);
                writer.Write(bootData);

                reader.BaseStream.Position  = SPI_FLASH_DATA_LENGTH_ADDRESS;
                // The length is read before the start because the length field at 1016 comes
                // before the start field at 1020.
                var                     programSize = reader.ReadUInt32();
                var                     programAddress = reader.ReadUInt32();
                var                     programData = new byte[(int)programSize];
                reader.BaseStream.Position  = programAddress;
                reader.Read(programData, 0, programData.Length);

                // programAddress is reused to hold the XIP start: 1024 when there is XIP data,
                // otherwise 0.
                programAddress              = xipData.Length == 0 ? 0 : (uint)writer.BaseStream.Position;

                writer.BaseStream.Position  = SPI_FLASH_XIP_LENGTH_ADDRESS;
                writer.Write((uint)xipData.Length);
                writer.Write(programAddress);

                writer.BaseStream.Position  = writer.BaseStream.Length;
                if (xipData.Length != 0)
                {
                    writer.Write(xipData);
                    for (int i = 0; i < padding; i++)
                    {
                        writer.Write((byte)0xFF);
                    }

                    // Rounds the image up to the next 4096 boundary. For example, 1024 + 5000 =
                    // 6024 bytes; 6024 mod 4096 = 1928, so 2168 bytes of 0xFF bring it to 8192.
                    var             pagePadding = XIP_PADDING;
                    var             currentLength = writer.BaseStream.Length;
                    if (currentLength % pagePadding != 0)
                    {
                        pagePadding -= (int)(currentLength % pagePadding);
                        for (int i = 0; i < pagePadding; i++)
                        {
                            writer.Write((byte)0xFF);
                        }
                    }
                }
                // The program data starts right after the XIP area, or right after the boot block
                // when there is no XIP; an empty program stores start 0.
                programAddress              = programData.Length == 0 ? 0 : (uint)writer.BaseStream.Position;

                var                     xipFeature      = (uint)(xipData.Length != 0 ? CalculationFeature(xipData) : 0);
                writer.BaseStream.Position  = SPI_FLASH_XIP_PROGRAM_CHECKSUM_ADDRESS;
                // Stores the first three bytes of the 32-bit XIP byte sum; on little-endian
                // machines these are its low 24 bits.
                writer.Write(BitConverter.GetBytes((uint)(xipData.Length != 0 ? xipData.Aggregate(0U, (current,
                    data) => current + data) : 0)), 0, 3);
                writer.BaseStream.Position  = SPI_FLASH_XIP_FEATURE_ADDRESS;
                writer.Write(BitConverter.GetBytes(xipFeature), 0, 3);

                writer.BaseStream.Position  = SPI_FLASH_DATA_LENGTH_ADDRESS;
                writer.Write((uint)programData.Length);
                writer.Write(programAddress);

                reader.BaseStream.Position  = SPI_FLASH_SENTENCE_START_ADDRESS - 15;
                // 16 - 15 = 1, so this reads the option byte at offset 1 of the source image, the
                // same offset as SPI_FLASH_ALIGNMENT_FLAG_ADDRESS.
                var                     supportAlignment = (reader.ReadByte() & SPI_FLASH_ALIGNMENT_FLAG) != 0;
                reader.BaseStream.Position  = SPI_FLASH_MAX_FLASH_SIZE_ADDRESS;
                // Read from the source rather than the output, so this is the value that came with
                // the original boot block.
                var                     maxFlashSize = reader.ReadUInt16();

                writer.BaseStream.Position  = writer.BaseStream.Length;
                // Relocation is tried only when the program is longer than 32 bytes and the
                // alignment flag is set. Otherwise the program data is appended unchanged and the
                // program checksum field keeps the value copied from the boot block.
                if (programData.Length > 32 && supportAlignment)
                {
                    var         programAdress = writer.BaseStream.Position;
                    var         tableAddress = BitConverter.ToUInt32(programData, SPI_FLASH_USER_DEFINED_DATA_TABLE_ADDRESS); // UserDefineDataTableAddress
                    // The section count is the 2-byte value at the table address; a zero pointer
                    // or a zero count means there are no sections to move.
                    var         skipUseDefinedOptimize = tableAddress == 0 ? 0 : (int)BitConverter.ToUInt16(programData, (int)tableAddress);
                    if (skipUseDefinedOptimize == 0)
                    {
                        writer.Write(programData);
                    }
                    else
                    {
                        // Passes the program's absolute start, so section alignment is computed
                        // against final flash positions.
                        var     newProgramData = AdjustmentUserDefinedSection(programData, (int)programAdress, tableAddress, skipUseDefinedOptimize);
                        writer.Write(newProgramData);
                        var                 programEnd = writer.BaseStream.Length;

                        writer.BaseStream.Position  = SPI_FLASH_DATA_PROGRAM_CHECKSUM_ADDRESS;
                        if (newProgramData.Length != 0)
                        {
                            // Zeroes the 4 bytes found 16 bytes from the end of the array before
                            // summing. The stream already holds the unmodified bytes, so this
                            // change affects only the checksum.
                            Buffer.BlockCopy(BitConverter.GetBytes(0), 0, newProgramData, newProgramData.Length - SPI_FLASH_SENTENCE_START_ADDRESS, sizeof(int));
                        }
                        writer.Write(BitConverter.GetBytes((uint)(newProgramData.Length != 0 ? newProgramData.Aggregate(0U, (current,
                            data) => current + data) & 0xFFFFFF : 0)), 0, 3);
                        writer.BaseStream.Position  = SPI_FLASH_DATA_LENGTH_ADDRESS;
                        // Rewrites the length, because relocation can make the program data
                        // longer; the start stays the same.
                        writer.Write((uint)(programEnd - programAdress));
                        writer.Write((uint)programAdress);
                    }
                }
                else
                {
                    writer.Write(programData);
                }

                if (!ignoreMaxFlashSize && (maxFlashSize != 0))
                {
                    // The header value is in 8 KiB units, so 512 allows 512 × 8192 = 4,194,304
                    // bytes.
                    var                 maxFlashSizeNumber = maxFlashSize * (8 * 1024);
                    if (writer.BaseStream.Length > maxFlashSizeNumber)
                    {
                        throw new Exception("over size");
                    }
                }

                memoryStream.Position = 0;
                return memoryStream.ToArray();
            }
        }
    }
}
