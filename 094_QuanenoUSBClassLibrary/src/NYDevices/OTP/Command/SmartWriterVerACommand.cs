/*
 * Builds the USB command frames for one writer model and decodes its replies. Each opcode defined
 * here starts with a byte followed by its bitwise complement, and parameter bytes may follow.
 * Requests go out and replies come back through the base class's TwoWayCommandData. Reads check
 * that the reply's first two bytes echo the expected opcode via VerifyCommand, then copy the
 * payload from offset 2. Bulk transfers go through UploadData and DownloadData. OTP contents are
 * run through a position-keyed XOR decoder, and both the OTP and EEPROM chip-data uploads call
 * ReadChipId in a finally block, so it runs even when the upload fails or throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.USBClassLibrary.NYDevices.OTP.Command
{
    /// <summary>
    /// Command set for this writer: opcode tables, single-reply queries, bulk uploads and
    /// downloads, engineer test commands, and the OTP data decoder.
    /// </summary>
    public class SmartWriterVerACommand : absCommonOTPCommand
    {
        // placeholder key table (64 bytes)
        private readonly byte[] _encryption0 = new byte[64];

        // placeholder key table (64 bytes)
        private readonly byte[] _encryption1 = new byte[64];

        // placeholder key table (64 bytes)
        private readonly byte[] _encryption2 = new byte[64];

        // placeholder key table (64 bytes)
        private readonly byte[] _encryption3 = new byte[64];

        // placeholder key table (64 bytes)
        private readonly byte[] _encryption4 = new byte[64];

        /// <summary>
        /// Overrides the base class timeout with -1; how that value is interpreted is decided by
        /// the base class.
        /// </summary>
        internal override int Timeout { get; } = -1;

        /// <summary>
        /// Maps status byte values 0xE0 to 0xFE to library message codes. 0xF9, 0xFA and 0xFB have
        /// no entry, so a lookup of those values finds nothing.
        /// </summary>
        internal override Dictionary<int, MessageCode> MessageCodeTable { get; } = new Dictionary<int, MessageCode>
        {
            { 0xE0, MessageCode.OTP_BLANKING_FAIL                },
            { 0xE1, MessageCode.OTP_PROGRAM_FAIL                 },
            { 0xE2, MessageCode.VERIFY_ERROR                     },
            { 0xE3, MessageCode.COB_HAVE_BE_PROTECTED_OTP        },
            { 0xE4, MessageCode.COB_NOT_FOUND_OTP                },
            { 0xE5, MessageCode.OVER_PORGRAM_COUNT               },
            { 0xE6, MessageCode.IC_FAIL                          },
            { 0xE7, MessageCode.DOWNLOAD_DATA_ERROR              },
            { 0xE8, MessageCode.OTP_CONFIG_REVISION_NOT_MATCH    },
            { 0xE9, MessageCode.TRIM_OVER_LIMIT                  },
            { 0xEA, MessageCode.FIXTURE_ABNORMAL                 },
            { 0xEB, MessageCode.NO_BIN_DATA_IN_DEVICE            },
            { 0xEC, MessageCode.OTP_TRIM_FAIL                    },
            { 0xED, MessageCode.READ_IC_DATA_FAIL                },
            { 0xEE, MessageCode.PROGRAM_ROLLING_CODE_FAIL        },
            { 0xEF, MessageCode.WRITER_SHORT                     },
            { 0xF0, MessageCode.SPIFLASH_BLANK_FAIL              },
            { 0xF1, MessageCode.SPIFLASH_PROGRAM_FAIL            },
            { 0xF2, MessageCode.SPIFLASH_VERIFY_FAIL             },
            { 0xF3, MessageCode.SPIFLASH_ERASE_FAIL              },
            { 0xF4, MessageCode.SPIFLASH_ID_ERROR                },
            { 0xF5, MessageCode.SET_QE_FAIL                      },
            { 0xF6, MessageCode.CP_FAIL_DIE                      },
            { 0xF7, MessageCode.FT_FAIL_CHIP                     },
            { 0xF8, MessageCode.DIFFERENT_SPI_TYPE               },
            { 0xFC, MessageCode.POWER_SHORT_FAIL                 },
            { 0xFD, MessageCode.VERIFY_TRIM_CLOCK_FAIL           },
            { 0xFE, MessageCode.NO_TRIM_CLOCK                    },
        };

        #region ==== USB CommandByte row1 ==== 
        /// <summary>
        /// Two-byte opcodes: the second byte is the first byte XOR 0xFF. For example, 0x55 ^ 0xFF =
        /// 0xAA, and 0x78 ^ 0xFF = 0x87.
        /// </summary>
        internal static byte[] DownloadEepromBinFileCmd { get; } = { 0x55, 0xAA };
        internal static byte[] UploadOtpChipDataCmd { get; } = { 0x66, 0x99 };
        internal static byte[] UploadSpiChipDataCmd { get; } = { 0x67, 0x98 };
        internal static byte[] UploadEepromBinFileCmd { get; } = { 0x68, 0x97 };
        internal static byte[] UploadEepromChipDataCmd { get; } = { 0x69, 0x96 };

        internal static byte[] ReadWriterDeviceIdCmd { get; } = { 0x78, 0x87 };
        internal static byte[] ReadDeviceConfigCmd { get; } = { 0x79, 0x86 };
        /// <summary>
        /// Four-byte command; only its first two bytes follow the complement pattern.
        /// </summary>
        internal static byte[] ReadChipIdVirtualOffCmd { get; } = { 0x75, 0x8A, 0x5A, 0x37 };

        internal static byte[] VddOutEnableCmd { get; } = { 0x90, 0x6F };
        internal static byte[] VddOutDisableCmd { get; } = { 0x91, 0x6E };
        internal static byte[] VppOutEnableCmd { get; } = { 0x92, 0x6D };
        internal static byte[] VppOutDisableCmd { get; } = { 0x93, 0x6C };
        internal static byte[] VppOutHighCmd { get; } = { 0x94, 0x6B };
        internal static byte[] VppOutLowCmd { get; } = { 0x95, 0x6A };
        internal static byte[] DOTestCmd { get; } = { 0x96, 0x69 };
        internal static byte[] DITestCmd { get; } = { 0x97, 0x68 };
        internal static byte[] CLKTestCmd { get; } = { 0x98, 0x67 };

        internal static byte[] ECIPassCmd { get; } = { 0x99, 0x66 };
        internal static byte[] ECIBusyCmd { get; } = { 0x9A, 0x65 };
        internal static byte[] ECIFailCmd { get; } = { 0x9B, 0x64 };
        internal static byte[] ECIStartCmd { get; } = { 0x9C, 0x63 };

        internal static byte[] LEDPassCmd { get; } = { 0x9D, 0x62 };
        internal static byte[] LEDBusyCmd { get; } = { 0x9E, 0x61 };
        internal static byte[] LEDFailCmd { get; } = { 0x9F, 0x60 };

        internal static byte[] KeyTestCmd { get; } = { 0xA0, 0x5F };
        internal static byte[] BuzzerTestCmd { get; } = { 0xA1, 0x5E };
        internal static byte[] SystemResetCmd { get; } = { 0xA2, 0x5D };
        internal static byte[] WriteWriterDeviceIdCmd { get; } = { 0xA3, 0x5C };
        #endregion //==== USB CommandByte ====

        #region ==== USB CommandByte 10bytes ==== 
        /// <summary>
        /// The full request is built in UploadRealTrimData: this opcode, 2 bytes of scale, 3 bytes
        /// of width and 4 single-byte settings.
        /// </summary>
        internal static byte[] UploadRealTrimDataCmd { get; } = { 0x65, 0x9A };
        #endregion //==== USB CommandByte 10bytes ==== 

        /// <summary>
        /// Lists every engineer opcode above except WriteWriterDeviceIdCmd. An enum value missing
        /// from this table makes EngineerCommonCommand fail without sending anything.
        /// </summary>
        private readonly Dictionary<WriterEngineerCommandTable, byte[]> EngineerCommandTable = new Dictionary<WriterEngineerCommandTable, byte[]>
        {
            { WriterEngineerCommandTable.VddOutEnable,  VddOutEnableCmd },
            { WriterEngineerCommandTable.VddOutDisable, VddOutDisableCmd},
            { WriterEngineerCommandTable.VppOutEnable,  VppOutEnableCmd },
            { WriterEngineerCommandTable.VppOutDisable, VppOutDisableCmd},
            { WriterEngineerCommandTable.VppOutHigh,    VppOutHighCmd },
            { WriterEngineerCommandTable.VppOutLow,     VppOutLowCmd },
            { WriterEngineerCommandTable.DOTest,        DOTestCmd },
            { WriterEngineerCommandTable.DITest,        DITestCmd },
            { WriterEngineerCommandTable.CLKTest,       CLKTestCmd },
            { WriterEngineerCommandTable.ECIPass,       ECIPassCmd },
            { WriterEngineerCommandTable.ECIBusy,       ECIBusyCmd },
            { WriterEngineerCommandTable.ECIFail,       ECIFailCmd },
            { WriterEngineerCommandTable.ECIStart,      ECIStartCmd },
            { WriterEngineerCommandTable.LEDPass,       LEDPassCmd },
            { WriterEngineerCommandTable.LEDBusy,       LEDBusyCmd },
            { WriterEngineerCommandTable.LEDFail,       LEDFailCmd },
            { WriterEngineerCommandTable.KeyTest,       KeyTestCmd },
            { WriterEngineerCommandTable.BuzzerTest,    BuzzerTestCmd },
            { WriterEngineerCommandTable.SystemReset,   SystemResetCmd },
        };
    
        internal SmartWriterVerACommand(IUsbKernal usbKernal) : base(usbKernal)
        {
        } 
    
        /// <summary>
        /// Returns the 5 reply bytes after the echoed opcode. On a failed transfer or a mismatched
        /// echo it returns 5 zero bytes, which the caller cannot tell apart from an all-zero ID.
        /// </summary>
        internal byte[] ReadChipId()
        {
            var lock_bytes = new List<byte>();
            lock_bytes.AddRange(ReadOtpChipIdCmd);

            var chipid = new byte[5];
            if (TwoWayCommandData(lock_bytes.ToArray(), out var usb_send, 20000, false))
            {
                var reg_cmd = new[] { usb_send[0], usb_send[1] };
                if (!VerifyCommand(ReadOtpChipIdCmd, reg_cmd))
                    return chipid;

                Array.Copy(usb_send, 2, chipid, 0, chipid.Length);
            }
            return chipid;
        }

        /// <summary>
        /// Same reply handling as ReadChipId, but it sends the four-byte command, and the reply
        /// payload is again the 5 bytes from offset 2.
        /// </summary>
        internal byte[] ReadChipIDVirtualOff()
        {
            var lock_bytes = new List<byte>();
            lock_bytes.AddRange(ReadChipIdVirtualOffCmd);

            var chipid = new byte[5];
            if (TwoWayCommandData(lock_bytes.ToArray(), out var usb_send, 20000, false))
            {
                var reg_cmd = new[] { usb_send[0], usb_send[1] };
                if (!VerifyCommand(ReadOtpChipIdCmd, reg_cmd))
                    return chipid;

                Array.Copy(usb_send, 2, chipid, 0, chipid.Length);
            }
            return chipid;
        }

        /// <summary>
        /// Reads a 2-byte SPI flash ID from reply bytes 2–3. It returns two zero bytes if the
        /// transfer or echo check fails.
        /// </summary>
        internal byte[] ReadSpiFlashId()
        {
            var chipId = new byte[2];
            if (TwoWayCommandData(ReadOtpSpiIdCmd, out var usb_send))
            {
                var reg_cmd = new[] { usb_send[0], usb_send[1] };
                if (!VerifyCommand(ReadOtpSpiIdCmd, reg_cmd))
                    return chipId;

                Array.Copy(usb_send, 2, chipId, 0, chipId.Length);
            }
            return chipId;
        }

        /// <summary>
        /// Returns (success, deviceId, chipType). Reply bytes 2–5 hold the device ID and bytes 6–7
        /// hold the chip type. Both fields stay 0 on failure.
        /// </summary>
        internal Tuple<bool, int, int> ReadWriterDeviceId()
        {
            var deviceId = 0x00;
            var chipType = 0x00;

            if (TwoWayCommandData(ReadWriterDeviceIdCmd, out var usb_send))
            {
                var reg_cmd = new[] { usb_send[0], usb_send[1] };
                if (!VerifyCommand(ReadWriterDeviceIdCmd, reg_cmd))
                    return Tuple.Create(false, deviceId, chipType);

                //2-5 ID signature
                var id_signature = new byte[0x04];
                var id_chip_type = new byte[0x02];
                Array.Copy(usb_send, 2, id_signature, 0x00, id_signature.Length);
                Array.Copy(usb_send, 6, id_chip_type, 0x00, id_chip_type.Length);

                // BitConverter uses the host byte order. On little-endian machines, reply bytes
                // 0x01 0x00 0x00 0x00 give deviceId 1. ToInt16 sign-extends, so a chip type of
                // 0xFFFF becomes -1.
                deviceId = BitConverter.ToInt32(id_signature, 0);
                chipType = BitConverter.ToInt16(id_chip_type, 0);
                return Tuple.Create(true, deviceId, chipType);
            }
            return Tuple.Create(false, deviceId, chipType);
        }

        /// <summary>
        /// Sends the device-ID query as a link check. Without checkDeviceId, any reply that echoes
        /// the opcode passes. With it, the ID must also be valid.
        /// </summary>
        internal bool UsbCommandTest(bool checkDeviceId)
        {
            if (!TwoWayCommandData(ReadWriterDeviceIdCmd, out var usb_send))
                return false;

            var reg_cmd = new[] { usb_send[0], usb_send[1] };
            if (!VerifyCommand(ReadWriterDeviceIdCmd, reg_cmd))
                return false;

            //2-5 ID signature  
            var id_signature = new byte[0x04];
            Array.Copy(usb_send, 2, id_signature, 0x00, id_signature.Length);
            var iRet = BitConverter.ToInt32(id_signature, 0);
            // ~iRet != 0 rejects iRet == -1. Bytes FF FF FF FF (no ID written) fail, and so do 00
            // 00 00 00. Any other value passes.
            return !checkDeviceId || (iRet != 0x00 && ~iRet != 0x00);
        }

        /// <summary>
        /// Returns the 4 reply bytes after the echo as one unsigned value in host byte order.
        /// </summary>
        internal bool ReadDeviceConfig(out uint uploadData)
        {
            uploadData = 0x00;
            var dataBuffer = new byte[0x04];

            if (TwoWayCommandData(ReadDeviceConfigCmd, out var usb_send))
            {
                var reg_cmd = new[] { usb_send[0], usb_send[1] };
                if (!VerifyCommand(ReadDeviceConfigCmd, reg_cmd)) return false;
                Array.Copy(usb_send, 2, dataBuffer, 0x00, dataBuffer.Length);
            }

            uploadData = BitConverter.ToUInt32(dataBuffer, 0);

            return true;
        }
        /// <summary>
        /// Uploads length bytes of OTP data at the given VDD index and decodes them. It returns an
        /// empty array if UploadData reports failure.
        /// </summary>
        internal byte[] UploadOtpData(int length, Otp otp, byte vddIndex)
        {
            byte[] uploadData;
            try
            {
                if (!UploadData(UploadOtpChipDataCmd, length, out uploadData, vddIndex)) return new byte[0];
            }
            finally { ReadChipId(); }
            // Decoding depends on byte position from the start of the buffer, so it must run on
            // the whole upload at once, never on slices.
            var decryption = OtpDataDecryption(uploadData);
            // For this chip family, each 4-byte word is byte-reversed after decoding. With 10
            // bytes, bytes 0–3 and 4–7 are each reversed, and the last 2 bytes are left as they
            // are.
            if (otp.Family == ChipFamily.Cypress)
            {
                const int wordSize = 4;
                for (var wordIndex = 0; wordIndex < decryption.Length / wordSize; wordIndex++)
                    Array.Reverse(decryption, wordIndex * wordSize, wordSize);
            }

            return decryption;
        }

        /// <summary>
        /// Frame layout: opcode (2), trimScal in host byte order (2), the low 3 bytes of trimWidth
        /// least significant first, then vddType, enterMode, oscType and ldoType. The result is the
        /// 4 reply bytes after the echo.
        /// </summary>
        internal Tuple<bool, uint> UploadRealTrimData(ushort trimScal, uint trimWidth, byte vddType, 
            byte enterMode, byte oscType, byte ldoType)
        {
            var lock_bytes = new List<byte>();
            lock_bytes.AddRange(UploadRealTrimDataCmd);
            lock_bytes.AddRange(BitConverter.GetBytes(trimScal));
            // Only 24 bits of trimWidth are sent. For 0x01234567 the bytes are 0x67, 0x45, 0x23,
            // and the top byte 0x01 is dropped.
            lock_bytes.Add((byte)(trimWidth & 0xFF));
            lock_bytes.Add((byte)((trimWidth & 0xFF00) >> 8));
            lock_bytes.Add((byte)((trimWidth & 0xFF0000) >> 16));
            lock_bytes.Add(vddType);
            lock_bytes.Add(enterMode);
            lock_bytes.Add(oscType);
            lock_bytes.Add(ldoType);

            uint uploadData = 0x00;
            var dataBuffer = new byte[0x04];
            if (TwoWayCommandData(lock_bytes.ToArray(), out var usb_send))
            {
                var reg_cmd = new[] { usb_send[0], usb_send[1] };
                if (!VerifyCommand(UploadRealTrimDataCmd, reg_cmd)) return Tuple.Create(false, uploadData);
                Array.Copy(usb_send, 2, dataBuffer, 0x00, dataBuffer.Length);
            }
            uploadData = BitConverter.ToUInt32(dataBuffer, 0);
            return Tuple.Create(true, uploadData);

        }
        /// <summary>
        /// Writes the EEPROM image, reads back the same number of bytes and compares them byte for
        /// byte. True needs the download, the readback and an exact match to all succeed.
        /// </summary>
        internal bool DownloadEepromBinFile(byte[] downloadData, IProgressHandler handle)
        {
            var donlddat = DownloadData(DownloadEepromBinFileCmd, downloadData, handle);

            // The readback runs even if the download reported failure, so a failed write still
            // costs a full read.
            var upldsuccess = UploadEepromBinFile(downloadData.Length, out var upldData);

            var compareReasult = downloadData.SequenceEqual(upldData);

            return donlddat && upldsuccess && compareReasult;
        }

        /// <summary>
        /// Passes 0 as the VDD index, as the other EEPROM and SPI uploads do.
        /// </summary>
        internal bool UploadEepromBinFile(int dataLength, out byte[] uploadData)
        {
            return UploadData(UploadEepromBinFileCmd, dataLength, out uploadData, 0);
        }
        /// <summary>
        /// Any exception from UploadData becomes an empty array, and ReadChipId still runs
        /// afterwards through finally.
        /// </summary>
        internal byte[] UploadEepromData(int length)
        {
            try
            {
                return !UploadData(UploadEepromChipDataCmd, length, out var uploadData, 0) ? new byte[0] : uploadData;
            }
            catch (Exception) { return new byte[0]; }
            finally { ReadChipId(); }
        }
        /// <summary>
        /// Returns a window of SPI flash. It requests startAddress + length bytes and keeps only
        /// the tail.
        /// </summary>
        internal byte[] UploadSpiFlashData(int startAddress, int length)
        {
            // For startAddress 0x100 and length 0x20, it uploads 0x120 bytes and returns bytes
            // 0x100–0x11F.
            if (!UploadData(UploadSpiChipDataCmd, startAddress + length, out var uploadData, 0)) return new byte[0];

            var resultBinary = new byte[length];
            Buffer.BlockCopy(uploadData, startAddress, resultBinary, 0, length);
            return resultBinary;
        }

        /// <summary>
        /// Builds an engineer test frame from the table opcode plus zero, one or two parameter
        /// bytes chosen by command. It returns the first 10 reply bytes with a success flag.
        /// </summary>
        internal Tuple<bool, List<byte>> EngineerCommonCommand(WriterEngineerCommandTable writerCommand, byte cmdByte2, byte cmdByte3)
        {
            if (!EngineerCommandTable.ContainsKey(writerCommand))
            {
                return Tuple.Create(false, new List<byte>());
            }

            var lock_bytes = new List<byte>();
            lock_bytes.AddRange(EngineerCommandTable[writerCommand]);
            // VDD, DO/DI/CLK, ECI and LED commands take cmdByte2. VPP enable and disable take
            // cmdByte3. VPP high and low take both, in that order. Key, buzzer, reset and ECIStart
            // send the opcode alone.
            switch (writerCommand)
            {
                case WriterEngineerCommandTable.VddOutEnable:
                case WriterEngineerCommandTable.VddOutDisable:
                case WriterEngineerCommandTable.DOTest:
                case WriterEngineerCommandTable.DITest:
                case WriterEngineerCommandTable.CLKTest:
                    lock_bytes.Add(cmdByte2);
                    break;
                case WriterEngineerCommandTable.VppOutEnable:
                case WriterEngineerCommandTable.VppOutDisable:
                    lock_bytes.Add(cmdByte3);
                    break;
                case WriterEngineerCommandTable.VppOutHigh:
                case WriterEngineerCommandTable.VppOutLow:
                    lock_bytes.Add(cmdByte2);
                    lock_bytes.Add(cmdByte3);
                    break;
                case WriterEngineerCommandTable.ECIPass:
                case WriterEngineerCommandTable.ECIBusy:
                case WriterEngineerCommandTable.ECIFail:
                case WriterEngineerCommandTable.LEDPass:
                case WriterEngineerCommandTable.LEDBusy:
                case WriterEngineerCommandTable.LEDFail:
                    lock_bytes.Add(cmdByte2);
                    break;
                case WriterEngineerCommandTable.KeyTest:
                case WriterEngineerCommandTable.BuzzerTest:
                case WriterEngineerCommandTable.SystemReset:
                    break;
                default:
                    break;
            }
            // Buffer.BlockCopy needs the reply to hold at least 10 bytes.
            if (TwoWayCommandData(lock_bytes.ToArray(), out var usb_send))
            {
                var readResult = new byte[10];
                Buffer.BlockCopy(usb_send, 0, readResult, 0, 10);
                var reg_cmd = new[] { usb_send[0], usb_send[1] };
                // The echo is checked against the first two bytes just sent, since every table
                // entry starts with a two-byte opcode.
                if (!VerifyCommand(new List<byte> { lock_bytes[0], lock_bytes[1] }, reg_cmd))
                    return Tuple.Create(false, readResult.ToList());
                // For KeyTest and ECIStart, a third reply byte of 0x5A is reported as failure,
                // though the 10 reply bytes are still returned.
                if (writerCommand == WriterEngineerCommandTable.KeyTest|| writerCommand == WriterEngineerCommandTable.ECIStart)
                {
                    if (usb_send[2] == 0x5A)
                    {
                        return Tuple.Create(false, readResult.ToList());
                    }
                }
               
                return Tuple.Create(true, readResult.ToList());
            }
            // When the transfer itself fails, the list returned is the request frame, not a reply.
            return Tuple.Create(false, lock_bytes);
        }

        /// <summary>
        /// Sends the opcode followed by the 4 ID bytes in host byte order. Success only needs the
        /// reply to echo the opcode.
        /// </summary>
        internal bool WriteDeviceId(uint deviceId)
        {
            var lock_bytes = new List<byte>();
            lock_bytes.AddRange(WriteWriterDeviceIdCmd);
            var iSignature = BitConverter.GetBytes(deviceId);
            lock_bytes.AddRange(iSignature);

            if (TwoWayCommandData(lock_bytes.ToArray(), out var usb_send))
            {
                var reg_cmd = new[] { usb_send[0], usb_send[1] };
                if (!VerifyCommand(WriteWriterDeviceIdCmd, reg_cmd))
                    return false;
                return true;
            }

            return false;
        }
        /// <summary>
        /// XOR-decodes each byte with a key byte. The key byte is the product of four table entries
        /// plus a fifth entry, truncated to 8 bits. The entries are picked by a mixed-radix
        /// position counter that restarts at zero on every call.
        /// </summary>
        private byte[] OtpDataDecryption(IEnumerable<byte> rawData)
        {
            var Count = new int[5];
            var decryptData = new List<byte>();
            foreach (var item in rawData)
            {
                // + binds tighter than ^, so each step is ((e0*e1*e2*e3 + e4) ^ item), cast to
                // byte. For example, a key sum of 0x1A5 keeps 0xA5, and 0xA5 ^ 0x3C gives 0x99.
                decryptData.Add((byte)(_encryption0[Count[0]] * _encryption1[Count[1]] * _encryption2[Count[2]] *
                                _encryption3[Count[3]] + _encryption4[Count[4] % 64] ^ item));
                // The lowest digit advances once per byte, and CarryNumber then propagates any
                // overflow.
                Count[4]++;
                CarryNumber(ref Count);
            }
            return decryptData.ToArray();
        }

        /// <summary>
        /// Advances a five-digit counter in place. Digit 4 wraps at MaxPacketSize, and digits 3 to
        /// 0 wrap at 64. Each check runs once per call, which is enough because only digit 4 is
        /// ever incremented by more than a carry between calls.
        /// </summary>
        private static void CarryNumber(ref int[] counts)
        {
            // After MaxPacketSize bytes, digit 4 returns to 0 and digit 3 becomes 1, so a new
            // group of key bytes begins. Digit 4 is read modulo 64 when indexing, so it stays
            // inside its 64-byte table.
            if (counts[4] >= MaxPacketSize)
            {
                counts[4] = 0;
                counts[3]++;
            }
            if (counts[3] >= 64)
            {
                counts[3] = 0;
                counts[2]++;
            }
            if (counts[2] >= 64)
            {
                counts[2] = 0;
                counts[1]++;
            }
            if (counts[1] >= 64)
            {
                counts[1] = 0;
                counts[0]++;
            }

            // When the top digit reaches 64, every digit is cleared and the key sequence starts
            // over from position zero.
            if (counts[0] >= 64) Array.Clear(counts, 0, counts.Length);
        }
    }
}
