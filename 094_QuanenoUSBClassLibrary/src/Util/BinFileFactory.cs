/*
 * Builds device programming buffers from bin files and turns bin-file and buffer error codes into
 * device message codes. GetSPIBuffer takes the SPI raw data, and for chips other than NY5 it reads
 * that data as a nested bin file first. GetGlobalBuffer handles NY8A and NY8B OTP chips. It merges
 * the buffers of every body OtpManager returns for the chip's Id into one image: the shared code
 * once, identical EEPROM tails kept once, and a table mapping each chip ID pair to its tail. The
 * checksum helpers adjust stored hardware checksums per pin count for NY4 (Ny4p only), IxbeZo and
 * NY6, using the read-only tables. All members are static.
 */
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Bin.Utils;
using Quaneno.Core;
using Quaneno.USBClassLibrary.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.USBClassLibrary.Util
{
    public class BinFileFactory
    {
        /// <summary>
        /// Stream offset where GetGlobalBuffer writes OtpUtils.GetEEPROMData output, inside the
        /// 0x4000-byte region that is padded with 0xFF.
        /// </summary>
        internal const int EEPROMDataAddress = 0x3E00;

        /// <summary>
        /// Keyed by pin count; each tuple is (added, subtracted, mask), applied as ((checksum |
        /// (mask + 1)) + Item1 - Item2) &amp; mask. For 8 pins and checksum 100: 100 | 1024 = 1124,
        /// + 997 - 0 = 2121, &amp; 1023 = 73. OR-ing mask + 1 sets a bit above the mask, so a
        /// negative Item1 - Item2 does not make the sum negative before masking.
        /// </summary>
        private static readonly Dictionary<int, Tuple<int, int, int>> NY4PC_HARDWARE_CHECK_SUM_COLLECTION =
             new Dictionary<int, Tuple<int, int, int>>()
             {
                              { 8, Tuple.Create(997, 0, 1023) },
             };

        /// <summary>
        /// Read only through GetOldTestCodeHardwareChecksumWithoutRollingCode, which
        /// CalculateIxbeZoHardwareChecksum calls. Item1 - Item2 is often negative here (4180 -
        /// 49087 for 8 pins), and the 65536 bit set by the OR absorbs it.
        /// </summary>
        private static readonly Dictionary<int, Tuple<int, int, int>> IXBEZO_HARDWARE_CHECK_SUM_COLLECTION =
             new Dictionary<int, Tuple<int, int, int>>()
             {
                              { 8, Tuple.Create(4180, 49087, 65535) },
                              { 16, Tuple.Create(12958, 19708, 65535) },
                              { 20, Tuple.Create(37098, 16948, 65535) },
                              { 12, Tuple.Create(43885, 23737, 65535) },
                              { 4, Tuple.Create(6978, 3273, 65535) },
             };

        /// <summary>
        /// Item1 equals Item2 in every entry, so the adjustment reduces to (checksum | 65536) &amp;
        /// 65535, which is the checksum masked to 16 bits.
        /// </summary>
        private static readonly Dictionary<int, Tuple<int, int, int>> NY6_HARDWARE_CHECK_SUM_COLLECTION =
             new Dictionary<int, Tuple<int, int, int>>()
             {
                              { 9, Tuple.Create(34448, 34448, 65535) },
                              { 16, Tuple.Create(12592, 12592, 65535) },
                              { 24, Tuple.Create(20656, 20656, 65535) },
             };

        /// <summary>
        /// Byte-by-byte equality. A length mismatch gives false, and two empty arrays compare
        /// equal.
        /// </summary>
        private static bool Compare(byte[] buffer1, byte[] buffer2)
        {
            // The length check must come first, since the indexer on buffer2 below assumes buffer2
            // is at least as long as buffer1.
            if (buffer1.Length != buffer2.Length) { return false; }
            return buffer1.Where((t, index) => (t != buffer2[index])).Any() == false;
        }

        /// <summary>
        /// Passes the buffer out separately and also leaves it inside the returned result, so
        /// callers can check Ok and use the buffer without unpacking.
        /// </summary>
        internal static BinBufferResult GetBuffer(Ev ev, IBinFile binFile, IConfigData config, out IBuffer buffer)
        {
            var binBufferResult = binFile.GetEvBuffer(ev.Id, ev.Revision, config);

            buffer = binBufferResult.Buffer;

            return binBufferResult;
        }

        internal static BinBufferResult GetBuffer(Otp otp, IBinFile binFile, WriterConfigData config, out IBuffer buffer)
        {
            var binBufferResult = binFile.GetOtpBuffer(otp.Id, otp.Revision, config);

            buffer = binBufferResult.Buffer;

            return binBufferResult;
        }

        /// <summary>
        /// Both out values start null and are set only on success paths. The return value is the
        /// last raw-data result obtained, or NotSupportedOtpChip when the nested image cannot be
        /// read.
        /// </summary>
        public static BinBufferResult GetSPIBuffer(IBinFile binFile, out IBuffer buffer, out IBinFile outBinFile)
        {
            var rawDataResult = binFile.GetRawData(RawDataType.SPI);
            buffer = null;
            outBinFile = null;
            if (rawDataResult.Ok)
            {
                // NY5 images carry the SPI data directly, so the input file itself is the source.
                if (binFile.Chip.ChipFamily == ChipFamily.NY5)
                {
                    outBinFile = binFile;
                    buffer = new SPIProgramConfig(DeviceProgramType.ExternalMemory, 0, (int)rawDataResult.Buffer.Length,
                        rawDataResult.Buffer.ToArray(),
                        BinFileUtility.HasSPIFlashPackBinFile(binFile));
                }
                else
                {
                    // The nested image is read as a bin file of its own and its SPI section
                    // becomes the buffer.
                    var spiBinFileResult = BinFileManager.Read(new MemoryStream(rawDataResult.Buffer.ToArray()));

                    if (spiBinFileResult.IsReadOk)
                    {
                        // rawDataResult is replaced by the nested file's SPI result. If that
                        // fails, it is returned with buffer and outBinFile still null.
                        rawDataResult = spiBinFileResult.BinFile.GetRawData(RawDataType.SPI);

                        if (rawDataResult.Ok)
                        {
                            outBinFile = spiBinFileResult.BinFile;

                            buffer = new SPIProgramConfig(DeviceProgramType.ExternalMemory, 0, (int)rawDataResult.Buffer.Length,
                            rawDataResult.Buffer.ToArray(),
                            BinFileUtility.HasSPIFlashPackBinFile(binFile));
                        }
                    }
                    else
                    {
                        // An unreadable nested image is reported as NotSupportedOtpChip, not as a
                        // read error.
                        return new BinBufferResult(BinBufferErrorCode.NotSupportedOtpChip, null);
                    }
                }
            }

            return rawDataResult;
        }

        internal static BinBufferResult GetGlobalBuffer(Otp otp, IBinFile binFile, WriterConfigData config,
            out IBuffer buffer)
        {
            // Every family except NY8A and NY8B gets the plain per-revision buffer.
            if (new ChipFamily[] { ChipFamily.NY8A, ChipFamily.NY8B }.All(family => family != otp.Family))
            {
                return GetBuffer(otp, binFile, config, out buffer);
            }

            buffer = null;

            // Pairs each body OtpManager returns for this Id with its buffer, fetched by that
            // body's Revision. Failing results are kept so the fallback after this block can still
            // return one.
            var binFileBuffers = OtpManager.GetBodies(new[] { otp.Id })
                .Where(localOtp => localOtp.Id == otp.Id)
                .Select(localOtp => new KeyValuePair<Otp, BinBufferResult>(localOtp, binFile.GetOtpBuffer(otp.Id, localOtp.Revision, config)))
                .ToList();

            // At least one revision must succeed before an image is built. Otherwise control skips
            // to the chip-ID fallback, and buffer stays null.
            if (binFileBuffers.Any(list => list.Value.Ok))
            {
                // Every buffer is taken to end in eepromSize bytes of EEPROM data; everything
                // before that tail is code.
                var eepromSize = (ushort)ChipInformationService.OtpConfigSize(otp);
                byte[] globalBuffer = null;
                List<KeyValuePair<Otp, ushort>> offsets = new List<KeyValuePair<Otp, ushort>>();
                List<byte[]> commonBuffers = new List<byte[]>();
                BinBufferResult result = null;

                foreach (var binFileBuffer in binFileBuffers)
                {
                    if (binFileBuffer.Value.Ok)
                    {
                        // The first successful result is what gets returned. Its IOtpBuffer is
                        // also paired with the combined image.
                        if (result is null)
                        {
                            result = binFileBuffer.Value;
                        }

                        // The code part comes only from the first successful buffer. Later buffers
                        // contribute just their EEPROM tails.
                        if (globalBuffer is null)
                        {
                            globalBuffer = new byte[binFileBuffer.Value.Buffer.Length - eepromSize];
                            Buffer.BlockCopy(binFileBuffer.Value.Buffer.ToArray(), 0, globalBuffer, 0, globalBuffer.Length);
                        }

                        var eepromBuffer = new byte[eepromSize];
                        Buffer.BlockCopy(binFileBuffer.Value.Buffer.ToArray(), (int)(binFileBuffer.Value.Buffer.Length - eepromSize), eepromBuffer, 0, eepromBuffer.Length);
                        // Tails are deduplicated: offsets stores, for each body, the index of its
                        // tail in commonBuffers. Tails A, B, A give commonBuffers [A, B] and
                        // indices 0, 1, 0.
                        if (commonBuffers.Count == 0)
                        {
                            commonBuffers.Add(eepromBuffer);
                            offsets.Add(new KeyValuePair<Otp, ushort>(binFileBuffer.Key, 0));
                        }
                        else
                        {
                            bool isFound = false;
                            for (ushort commonBufferIndex = 0; commonBufferIndex < commonBuffers.Count; commonBufferIndex++)
                            {
                                if (Compare(commonBuffers[commonBufferIndex], eepromBuffer))
                                {
                                    offsets.Add(new KeyValuePair<Otp, ushort>(binFileBuffer.Key, commonBufferIndex));
                                    isFound = true;
                                    break;
                                }
                            }
                            if (!isFound)
                            {
                                offsets.Add(new KeyValuePair<Otp, ushort>(binFileBuffer.Key, (ushort)commonBuffers.Count));
                                commonBuffers.Add(eepromBuffer);
                            }
                        }
                    }
                }

                // Layout: code bytes, then 0xFF padding up to 0x4000, then a header. The header
                // holds 0x00, the entry count, a ushort table pointer, the ushort code length, the
                // ushort eepromSize, and 6 bytes per entry. With 2 entries the header starts at
                // 0x4000 and the table at 0x4008, ending at 0x4014. If the code is already 0x4000
                // bytes or longer, no padding is written.
                if (globalBuffer != null && offsets.Count > 0 && commonBuffers.Count > 0)
                {
                    MemoryStream stream = new MemoryStream();
                    stream.Write(globalBuffer, 0, globalBuffer.Length);
                    while (stream.Length < 0x4000)
                    {
                        stream.WriteByte(0xFF);
                    }

                    stream.WriteByte(0x00);
                    // The count is written as one byte, so only the low 8 bits of offsets.Count
                    // are kept.
                    stream.WriteByte((byte)offsets.Count);
                    // A placeholder is written here and patched once the table position is known.
                    long chipIdOffsetPosition = stream.Position;
                    stream.Write(BitConverter.GetBytes((ushort)0), 0, sizeof(ushort));
                    stream.Write(BitConverter.GetBytes((ushort)globalBuffer.Length), 0, sizeof(ushort));
                    stream.Write(BitConverter.GetBytes(eepromSize), 0, sizeof(ushort));
                    long chipIdAndOffsetPosition = stream.Position;
                    stream.Write(new byte[(6 * offsets.Count)], 0, 6 * offsets.Count);

                    stream.Position = chipIdOffsetPosition;
                    // Positions are stored as ushort, so they must stay below 0x10000 to be kept
                    // intact.
                    stream.Write(BitConverter.GetBytes((ushort)chipIdAndOffsetPosition), 0, sizeof(ushort));

                    // EEPROM tails go into the padding right after the code while they still end
                    // at or below 0x4000, stopping at the first one that does not. With code
                    // 0x3000 long and eepromSize 0x800, the first tail lands at 0x3000 and the
                    // second at 0x3800, ending exactly at 0x4000. A third tail does not fit.
                    stream.Position = globalBuffer.Length;
                    List<ushort> offsetList = new List<ushort>();
                    foreach (var commonBuffer in commonBuffers)
                    {
                        if (stream.Position + commonBuffer.Length > 0x4000)
                        {
                            break;
                        }
                        offsetList.Add((ushort)stream.Position);
                        stream.Write(commonBuffer, 0, commonBuffer.Length);
                    }

                    // Tails that did not fit are appended after the header table, and their
                    // offsets are recorded the same way.
                    if (offsetList.Count != commonBuffers.Count)
                    {
                        stream.Position = stream.Length;
                        for (int commonBufferIndex = offsetList.Count; commonBufferIndex < commonBuffers.Count; commonBufferIndex++)
                        {
                            offsetList.Add((ushort)stream.Position);
                            stream.Write(commonBuffers[commonBufferIndex], 0, commonBuffers[commonBufferIndex].Length);
                        }
                    }

                    stream.Position = chipIdAndOffsetPosition;
                    foreach (var offset in offsets)
                    {
                        // OR-ing a value with itself leaves it unchanged, so each entry is
                        // ChipId0, then ChipId1, then the offset of that body's tail, each as
                        // ushort.
                        var chipId = (ushort)(offset.Key.ChipId0 | offset.Key.ChipId0);
                        stream.Write(BitConverter.GetBytes(chipId), 0, sizeof(ushort));
                        var rollingCountOrChipId2 = (ushort)(offset.Key.ChipId1 | offset.Key.ChipId1);
                        stream.Write(BitConverter.GetBytes(rollingCountOrChipId2), 0, sizeof(ushort));
                        stream.Write(BitConverter.GetBytes(offsetList[offset.Value]), 0, sizeof(ushort));
                    }

                    // Written last, after the tails, and only when there is EEPROM data to write.
                    var eepromData = OtpUtils.GetEEPROMData(otp, binFile, config);
                    if (eepromData.Length > 0)
                    {
                        stream.Position = EEPROMDataAddress;
                        stream.Write(eepromData, 0, eepromData.Length);
                    }

                    // MemoryStream.ToArray still returns the contents after Close.
                    stream.Close();

                    buffer = new USBOtpBuffer(stream.ToArray(), (result.Buffer as IOtpBuffer));
                }

                return result;
            }

            // When no revision succeeded, the failing result whose chip IDs match the requested
            // otp is returned. Otherwise the first one is returned, or null when OtpManager
            // returned no bodies.
            foreach (var binFileBuffer in binFileBuffers.Where(row =>
                row.Key.ChipId0 == otp.ChipId0 &&
                row.Key.ChipId1 == otp.ChipId1))
            {
                return binFileBuffer.Value;
            }

            return binFileBuffers.FirstOrDefault().Value;
        }

        internal static IOTPDeviceResult CreateOtpDeviceResult(BinBufferResult result, string deviceName, Otp otp)
        {
            return new OTPDeviceResult(GetMessageCode(result.ErrorCode), deviceName, result.Message.Description, otp,
                result.Ok);
        }

        internal static IDeviceResult CreateDeviceResult(BinFileResult result, string deviceName)
        {
            return new DeviceResult(GetMessageCode(result.BinFileErrorCode), deviceName, result.Message, result.IsReadOk);
        }

        /// <summary>
        /// Every code other than Success, including any not listed, maps to BIN_FILE_ERROR.
        /// </summary>
        private static MessageCode GetMessageCode(BinFileErrorCode code)
        {
            switch (code)
            {
                case BinFileErrorCode.Success:
                    return MessageCode.SUCCESS;
                case BinFileErrorCode.FileNotFound:
                case BinFileErrorCode.NotSupportedBinFile:
                case BinFileErrorCode.BadBinFile:
                case BinFileErrorCode.UnknownBinFileError:
                case BinFileErrorCode.BinFileReadError:
                default:
                    return MessageCode.BIN_FILE_ERROR;
            }
        }

        internal static IDeviceResult CreateDeviceResult(BinBufferResult result, string deviceName,
            string evHardwareName)
        {
            var messageCode = GetMessageCode(result.ErrorCode);
            // set MessageParameter for "Bin file not support EV_BOARD_OR_FDB_NAME!!" exception
            result.Message.MessageParameter.Add("EV_BOARD_OR_FDB_NAME", evHardwareName);
            return new DeviceResult(messageCode, deviceName, result.Message.Description, result.Ok);
        }

        /// <summary>
        /// BinFileWrongKey and BinFileWrongFoundation map to BIN_FILE_ERROR, and any code not
        /// listed maps to GET_BIN_FILE_ERROR.
        /// </summary>
        private static MessageCode GetMessageCode(BinBufferErrorCode code)
        {
            switch (code)
            {
                case BinBufferErrorCode.Success:
                    return MessageCode.SUCCESS;

                case BinBufferErrorCode.BinFileNotMatchCOB:
                case BinBufferErrorCode.FirmwareVersionTooLow:
                    return MessageCode.BIN_FILE_NOT_MATCH_COB;

                case BinBufferErrorCode.OverSize:
                    return MessageCode.BIN_FILE_OVER_SIZE;

                case BinBufferErrorCode.NotSupportedOtpChip:
                    return MessageCode.BIN_FILE_NOT_SUPPORT_OTP;

                case BinBufferErrorCode.BinFileWrongKey:
                case BinBufferErrorCode.BinFileWrongFoundation:
                    return MessageCode.BIN_FILE_ERROR;

                default:
                    return MessageCode.GET_BIN_FILE_ERROR;
            }
        }

        /// <summary>
        /// Legacy test code expects checksums adjusted per pin count for NY4, IxbeZo and NY6;
        /// other families use the stored value.
        /// </summary>
        internal static int GetOldTestCodeHardwareChecksum(IOtpBuffer buffer, Otp otp)
        {
            // The dispatch table is rebuilt on each call. Families without an entry return the
            // stored checksum unchanged.
            var algorithms = new Dictionary<ChipFamily, Func<IOtpBuffer, Otp, int>>()
            {
                { ChipFamily.NY4, CalculateNY4HardwareChecksum },
                { ChipFamily.IxbeZo, CalculateIxbeZoHardwareChecksum },
                { ChipFamily.NY6, CalculateNY6HardwareChecksum },
            };

            if (algorithms.ContainsKey(otp.Family))
            {
                return algorithms[otp.Family].Invoke(buffer, otp);
            }
            else
            {
                return buffer.HardwareChecksum;
            }
        }

        private static int CalculateNY4HardwareChecksum(IOtpBuffer buffer, Otp otp)
        {
            // Within NY4, only the Ny4p generation is adjusted, and only pin count 8 has a table
            // entry.
            if (otp.Family == ChipFamily.NY4 && otp.Generation != ChipGeneration.Ny4p) { return buffer.HardwareChecksum; }

            if (!NY4PC_HARDWARE_CHECK_SUM_COLLECTION.ContainsKey(otp.PinCount))
            {
                return buffer.HardwareChecksum;
            }
            else
            {
                return ((buffer.HardwareChecksum | (NY4PC_HARDWARE_CHECK_SUM_COLLECTION[otp.PinCount].Item3 + 1)) +
                    NY4PC_HARDWARE_CHECK_SUM_COLLECTION[otp.PinCount].Item1 -
                    NY4PC_HARDWARE_CHECK_SUM_COLLECTION[otp.PinCount].Item2) &
                    NY4PC_HARDWARE_CHECK_SUM_COLLECTION[otp.PinCount].Item3;
            }
        }

        /// <summary>
        /// Starts from the adjusted no-rolling-code checksum and sets bit 16 so the two
        /// subtractions cannot go negative. It then subtracts a 10-bit value for the byte pairs at
        /// 0x1C and 0x1E, and keeps bits 6 to 15 as the result.
        /// </summary>
        private static int CalculateIxbeZoHardwareChecksum(IOtpBuffer buffer, Otp otp)
        {
            var ny5rollingCodeBuffer = buffer as IRollingCodeBuffer;
            var iBuffer = buffer as IBuffer;

            // Both views of the buffer are needed: the rolling-code checksum and indexed byte
            // access. Without both, the stored checksum is returned.
            if (ny5rollingCodeBuffer == null || iBuffer == null) { return buffer.HardwareChecksum; }

            int hardwareCheckSum = GetOldTestCodeHardwareChecksumWithoutRollingCode(ny5rollingCodeBuffer, otp);
            hardwareCheckSum |= 1 << 16;

            Func<byte, byte, int> getChecksum = (byte byte0, byte byte1) =>
            {
                // Takes the low byte plus the low 2 bits of the next byte as a 10-bit value and
                // returns its complement within 10 bits. For bytes 0x34 and 0x01: 0x134,
                // complement 0x3FF - 0x134 = 0x2CB.
                return ((~((byte0 & 0xFF) | ((byte1 & 0x3) << 8))) & 0x3FF);
            };

            foreach (var offset in new int[] { 0x1C, 0x1E })
            {
                hardwareCheckSum -= getChecksum(iBuffer[offset], iBuffer[offset + 1]);
            }

            // Masking with 0xFFC0 and shifting right by 6 keeps bits 6 to 15. For 0x1ABCD this
            // gives 0xABC0 >> 6 = 0x2AF. The result is already at most 0x3FF, so the next mask
            // leaves it unchanged.
            hardwareCheckSum = (hardwareCheckSum & 0xFFC0) >> 6;
            hardwareCheckSum &= 0x3FF;

            return hardwareCheckSum;
        }

        private static int CalculateNY6HardwareChecksum(IOtpBuffer buffer, Otp otp)
        {
            // Since Item1 equals Item2 for each NY6 entry, pins 9, 16 and 24 return the stored
            // checksum masked to 16 bits.
            if (!NY6_HARDWARE_CHECK_SUM_COLLECTION.ContainsKey(otp.PinCount))
            {
                return buffer.HardwareChecksum;
            }
            else
            {
                return ((buffer.HardwareChecksum | (NY6_HARDWARE_CHECK_SUM_COLLECTION[otp.PinCount].Item3 + 1)) +
                    NY6_HARDWARE_CHECK_SUM_COLLECTION[otp.PinCount].Item1 -
                    NY6_HARDWARE_CHECK_SUM_COLLECTION[otp.PinCount].Item2) &
                    NY6_HARDWARE_CHECK_SUM_COLLECTION[otp.PinCount].Item3;
            }
        }

        /// <summary>
        /// Applies the same table formula to HardwareChecksumWithoutRollingCode for all three
        /// families. For IxbeZo with 4 pins and value 1000: 1000 | 65536 = 66536, + 6978 - 3273 =
        /// 70241, &amp; 65535 = 4705.
        /// </summary>
        internal static int GetOldTestCodeHardwareChecksumWithoutRollingCode(IRollingCodeBuffer buffer, Otp otp)
        {
            var CHECKSUM_COLLECTION =
                new Dictionary<ChipFamily, Dictionary<int, Tuple<int, int, int>>>()
                {
                    { ChipFamily.NY4, NY4PC_HARDWARE_CHECK_SUM_COLLECTION },
                    { ChipFamily.IxbeZo, IXBEZO_HARDWARE_CHECK_SUM_COLLECTION },
                    { ChipFamily.NY6, NY6_HARDWARE_CHECK_SUM_COLLECTION },
                };

            // Unlisted families and NY4 chips that are not Ny4p keep the stored value, matching
            // CalculateNY4HardwareChecksum.
            if (!CHECKSUM_COLLECTION.ContainsKey(otp.Family) ||
                (otp.Family == ChipFamily.NY4 && otp.Generation != ChipGeneration.Ny4p))
            {
                return buffer.HardwareChecksumWithoutRollingCode;
            }

            var chechSumCollection = CHECKSUM_COLLECTION[otp.Family];

            // Pin counts missing from the family's table also return the stored value unchanged.
            if (!chechSumCollection.ContainsKey(otp.PinCount))
            {
                return buffer.HardwareChecksumWithoutRollingCode;
            }
            else
            {
                return ((buffer.HardwareChecksumWithoutRollingCode | (chechSumCollection[otp.PinCount].Item3 + 1)) +
                    chechSumCollection[otp.PinCount].Item1 - chechSumCollection[otp.PinCount].Item2) &
                    chechSumCollection[otp.PinCount].Item3;
            }
        }
    }
}
