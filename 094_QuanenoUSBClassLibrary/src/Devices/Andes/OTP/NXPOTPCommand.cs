/*
 * Talks to a USB device through UsbKernal bulk transfers. Each operation writes a short command
 * frame, reads the reply, and treats it as valid only when VerifyCommand accepts the reply's
 * leading bytes against what was sent. Most operations start with PowerOn, which asks PowerStatus
 * first and sends the power-on frame only when power is off. The IDownloadCommand members move
 * data in frames of MaxPacketSize bytes addressed from StartBlock * BLOCK_SIZE, reporting progress
 * through the handler. VerifyData reuses UploadData and compares the data byte by byte.
 * DeviceStatus records which of erase, download or verify was last started.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.USBClassLibrary.Core;
using Quaneno.USBClassLibrary.NYDevices.FDB.Command;

namespace Quaneno.USBClassLibrary.Devices.Andes.OTP
{
    internal class NXPOTPCommand : absCommonOTPCommand, IDownloadCommand
    {
        #region Protocol

        /// <summary>
        /// Static frames are shared by every instance; the virtual frames below can be replaced by
        /// a subclass.
        /// </summary>
        internal static byte[] ReadEvChipIdCmd { get; } = { 0x8e, 0x71 };
        internal static byte[] ReadEvSpiIdCmd { get; } = { 0x8f, 0x70 };
        internal static byte[] FdbDetectCmd { get; } = { 0x5A, 0xA5, 0x73, 0x37, 0x79, 0x97, 0x0F, 0xF0, 0x44, 0x55 };
        private static byte[] ReadNxFlashIdCmd { get; } = { 0x78, 0x87 };
        private static byte[] ReadNxSpiFlashIdCmd { get; } = { 0x79, 0x86 };
        private static byte[] ReadNxFlashPassBitCmd { get; } = { 0x7a, 0x85 };
        internal static byte[] ErasesSpiFlashDataCmd { get; } = { 0x82, 0x7d };
        internal static byte[] DownloadSpiFlashDataCmd { get; } = { 0x83, 0x7c };
        internal static byte[] UploadSpiFlashDataCmd { get; } = { 0x84, 0x7b };
        internal static byte[] ResetChipCmd { get; } = { 0x87, 0x78 };
        internal static byte[] BootModeSpiFlashDataCmd { get; } = { 0x88, 0x77 };
        internal static byte[] WriterModeErrorMessageCmd { get; } = { 0x5A, 0xA5, 0x73, 0x37, 0x79, 0x97, 0x0F, 0xF0, 0x88, 0x99 };

        internal virtual byte[] PowerOnCmd { get; } = { 0x80, 0x7f };
        internal virtual byte[] PowerOffCmd { get; } = { 0x81, 0x7e };
        internal virtual byte[] QEModeSpiFlashDataCmd { get; } = { 0x85, 0x7a };
        internal virtual byte[] ReadStatusCmd { get; } = { 0x89, 0x76 };
        internal virtual byte[] VddSettingCmd { get; } = { 0x8d, 0x72 };

        /// <summary>
        /// Overrides the base value. The bulk calls in this class pass their own Timeout of 5000
        /// instead.
        /// </summary>
        internal override int Timeout { get; } = 600000;

        /// <summary>
        /// Maps status codes in device replies to MessageCode values. A code not listed here has no
        /// entry.
        /// </summary>
        internal override Dictionary<int, MessageCode> MessageCodeTable { get; } = new Dictionary<int, MessageCode>
        {
            {0xe0, MessageCode.OTP_BLANKING_FAIL},                    // 0xe0
            {0xe1, MessageCode.OTP_PROGRAM_FAIL},                     // 0xe1
            {0xe2, MessageCode.VERIFY_ERROR},                         // 0xe2
            {0xe3, MessageCode.COB_HAVE_BE_PROTECTED_OTP},            // 0xe3
            {0xe4, MessageCode.COB_NOT_FOUND_OTP},                    // 0xe4
            {0xe5, MessageCode.OVER_PORGRAM_COUNT},                   // 0xe5
            {0xe6, MessageCode.DOWNLOAD_DATA_ERROR},                  // 0xe6
            {0xe7, MessageCode.IC_FAIL},                              // 0xe7
            {0xe8, MessageCode.OTP_CONFIG_REVISION_NOT_MATCH},        // 0xe8
            {0xe9, MessageCode.TRIM_OVER_LIMIT},                      // 0xe9
            {0xec, MessageCode.WRITE_TRIM_DATA_FAIL},                 // 0xec
            {0xee, MessageCode.NO_BIN_DATA_IN_DEVICE},                // 0xee
            {0xf0, MessageCode.SPIFLASH_BLANK_FAIL},                  // 0xf0
            {0xf1, MessageCode.SPIFLASH_PROGRAM_FAIL},                // 0xf1
            {0xf2, MessageCode.SPIFLASH_VERIFY_FAIL},                 // 0xf2
            {0xf3, MessageCode.SPIFLASH_ERASE_FAIL},                  // 0xf3
            {0xf4, MessageCode.SPIFLASH_ID_ERROR},                    // 0xf4
            {0xf5, MessageCode.SET_QE_FAIL},                          // 0xf5
            {0xf8, MessageCode.DIFFERENT_SPI_TYPE},                   // 0xf8
        };

        #endregion

        internal NXPOTPCommand(IUsbKernal kernel) : base(kernel)
        {
        }

        #region Get ID

        /// <summary>
        /// Returns the four ID bytes that follow the two-byte reply header. On any failed power
        /// step, transfer or header check, it returns the zero-filled array.
        /// </summary>
        internal byte[] ReadChipId(bool isEv)
        {
            var retValue = new byte[4];
            byte[] readChipIdCmd;

            if (isEv)
            {
                // The EV path needs target power on before reading, while the other path switches
                // power off first.
                if (!PowerOn()) return retValue;
                readChipIdCmd = ReadEvChipIdCmd;
            }
            else
            {
                if (!PowerOff()) return retValue;
                readChipIdCmd = ReadOtpChipIdCmd;
            }

            byte[] data;
            if (UsbKernal.DeviceWrite_BULK(readChipIdCmd, Timeout: 5000))
            {
                if (UsbKernal.DeviceRead_BULK(ReadDataCount, out data))
                {
                    var cmdAndCheck = new byte[] { data[0], data[1] };
                    if (!VerifyCommand(readChipIdCmd, cmdAndCheck)) return retValue;
                    Array.Copy(data, 2, retValue, 0, retValue.Length);
                }
            }

            return retValue;
        }

        /// <summary>
        /// When supportFlashType is false, it returns the zero-filled array without touching the
        /// device.
        /// </summary>
        internal byte[] ReadNxFlashId(bool supportFlashType)
        {
            var retValue = new byte[4];
            if (!supportFlashType) return retValue;

            byte[] data;
            // Up to three attempts. A reply of all 0xFF bytes, or a failed transfer, moves on to
            // the next attempt. The first reply containing any other byte calls
            // GetWriterModeErrorMessage (its return value is not kept) and stops. A header
            // mismatch returns at once with whatever retValue holds.
            for (var i = 0; i < 3; i++)
            {
                if (UsbKernal.DeviceWrite_BULK(ReadNxFlashIdCmd, Timeout: 5000))
                {
                    if (UsbKernal.DeviceRead_BULK(ReadDataCount, out data))
                    {
                        var cmdAndCheck = new byte[] { data[0], data[1] };
                        if (!VerifyCommand(ReadNxFlashIdCmd, cmdAndCheck)) return retValue;
                        Array.Copy(data, 2, retValue, 0, retValue.Length);
                        if (retValue.Any(x => x != 0xff))
                        {
                            GetWriterModeErrorMessage();
                            break;
                        }
                    }
                }
            }

            return retValue;
        }

        /// <summary>
        /// Unlike ReadSpiFlashId, this sends no power command first, and it copies every byte after
        /// the two-byte header into the result.
        /// </summary>
        internal byte[] ReadNxSpiFlashId()
        {
            var retValue = new byte[4];
            byte[] data;
            if (UsbKernal.DeviceWrite_BULK(ReadNxSpiFlashIdCmd, Timeout: 5000))
            {
                if (UsbKernal.DeviceRead_BULK(ReadDataCount, out data))
                {
                    var cmdAndCheck = new byte[] { data[0], data[1] };
                    if (!VerifyCommand(ReadNxSpiFlashIdCmd, cmdAndCheck)) return retValue;
                    Array.Copy(data, 2, retValue, 0, data.Length - 2);
                }
            }

            return retValue;
        }

        /// <summary>
        /// Same power and header handling as ReadChipId, but it keeps only two bytes after the
        /// header.
        /// </summary>
        internal byte[] ReadSpiFlashId(bool isEv)
        {
            var retValue = new byte[2];
            byte[] readSpiIdCmd;

            if (isEv)
            {
                if (!PowerOn()) return retValue;
                readSpiIdCmd = ReadEvSpiIdCmd;
            }
            else
            {
                if (!PowerOff()) return retValue;
                readSpiIdCmd = ReadOtpSpiIdCmd;
            }

            byte[] data;
            if (UsbKernal.DeviceWrite_BULK(readSpiIdCmd, Timeout: 5000))
            {
                if (UsbKernal.DeviceRead_BULK(ReadDataCount, out data))
                {
                    var cmdAndCheck = new byte[] { data[0], data[1] };
                    if (!VerifyCommand(readSpiIdCmd, cmdAndCheck)) return retValue;
                    Array.Copy(data, 2, retValue, 0, retValue.Length);
                }
            }

            return retValue;
        }

        #endregion

        #region FDB

        /// <summary>
        /// The reply must equal the six fixed bytes exactly, including length. Even then, the
        /// result is whatever SpecialResetEvChip returns, so detection also requires a successful
        /// power-on and reset.
        /// </summary>
        internal bool DetectFdbExist()
        {
            var correctValue = new byte[] { 0x5A, 0xA5, 0x73, 0x37, 0x00, 0x55 };

            byte[] value;
            if (UsbKernal.DeviceWrite_BULK(FdbDetectCmd, Timeout: 5000) &&
                UsbKernal.DeviceRead_BULK(ReadDataCount, out value) && value.SequenceEqual(correctValue))
            {
                return SpecialResetEvChip();
            }

            return false;
        }

        #endregion

        #region Verify NX Chip

        internal bool CheckEFPassBit()
        {
            // The length check is disabled; only the two header bytes and the third byte are read.
            // A third byte of zero means the pass bit is set.
            if (!TwoWayCommandData(ReadNxFlashPassBitCmd, out var response, checkLength: false)) return false;
            var sendCmd = new byte[] { response[0], response[1] };
            if (!VerifyCommand(ReadNxFlashPassBitCmd, sendCmd)) return false;
            return response[2] == 0;
        }

        #endregion

        #region Interface Implement

        /// <summary>
        /// Block size is the unit for StartBlock and for erasing; uploads and downloads move
        /// MaxPacketSize bytes per frame.
        /// </summary>
        public int BLOCK_SIZE => MaxProgramInfoSize;
        public DownloadStatus DeviceStatus { get; protected set; }

        /// <summary>
        /// Concern the toolkits issue, copy the buffer to another array. (Out datas.Data)
        /// </summary>
        public bool UploadData(int chipID, DataInfomation[] dataInfomations, out DataBuffer[] datas, IProgressHandler handle, CancellationToken cancellationToken = default)
        {
            // The out array is made empty before the null check, so a caller never receives null
            // even on failure.
            datas = new DataBuffer[0];
            if (dataInfomations == null) return false;

            datas = new DataBuffer[dataInfomations.Length];
            var frameCountArray = new int[dataInfomations.Length];

            for (var i = 0; i < dataInfomations.Length; i++)
            {
                datas[i] = new DataBuffer(dataInfomations[i].Length);
                // Frames per entry are rounded up. For packet size P, a length of 2P+5 needs 3
                // frames, and the last one carries 5 bytes.
                frameCountArray[i] = (datas[i].Data.Length / MaxPacketSize) +
                                     (datas[i].Data.Length % MaxPacketSize == 0 ? 0 : 1);
            }

            var totalPackage = frameCountArray.Sum();
            var hasUpDataPackage = 0;

            // Power-on comes after the buffers are allocated, so a power failure returns false
            // with datas already sized but unfilled.
            if (!PowerOn()) return false;

            // Frame layout is the upload command followed by a 4-byte address; the same array is
            // reused for every frame.
            var cmd = new byte[UploadSpiFlashDataCmd.Length + 4];
            Buffer.BlockCopy(UploadSpiFlashDataCmd, 0, cmd, 0, UploadSpiFlashDataCmd.Length);

            for (var index = 0; index < dataInfomations.Length; index++)
            {
                var dataBuffer = datas[index];
                var times = frameCountArray[index];
                var dataInfomation = dataInfomations[index];

                var isLast = index == (dataInfomations.Length - 1);

                var lastTimesIndex = times - 1;
                for (var count = 0; count < times; count++)
                {
                    // The address is StartBlock * BLOCK_SIZE plus the frame's offset, written in
                    // BitConverter's byte order. Frame 2 of an entry at block 3 reads from
                    // 3*BLOCK_SIZE + 2*MaxPacketSize.
                    Buffer.BlockCopy(BitConverter.GetBytes(dataInfomation.StartBlock * BLOCK_SIZE + count * MaxPacketSize), 0, cmd, UploadSpiFlashDataCmd.Length, 4);

                    if (cancellationToken.IsCancellationRequested) return false;

                    byte[] data;
                    if (UsbKernal.DeviceWrite_BULK(cmd, Timeout: 5000) &&
                        UsbKernal.DeviceRead_BULK(ReadDataCount, out data))
                    {
                        var sendCmd = new byte[2];
                        Array.Copy(data, sendCmd, sendCmd.Length);

                        if (cancellationToken.IsCancellationRequested) return false;
                        if (!VerifyCommand(UploadSpiFlashDataCmd, sendCmd)) return false;

                        if (cancellationToken.IsCancellationRequested) return false;

                        // Only the final frame of an entry can be short: it takes Length %
                        // MaxPacketSize bytes, or a full frame when that remainder is 0.
                        var length = count == lastTimesIndex
                            ? dataInfomation.Length % MaxPacketSize == 0 ? MaxPacketSize : dataInfomation.Length % MaxPacketSize
                            : MaxPacketSize;

                        Buffer.BlockCopy(data, 2, dataBuffer.Data, count * MaxPacketSize, length);

                        // Progress spans all entries. With entries of 3 and 2 frames, the first
                        // frame of the second entry reports 100*(1+3)/5 = 80.
                        handle?.ProgressChange(100 * (count + 1 + hasUpDataPackage) / totalPackage);

                        // Success is returned only here, after the last frame of the last entry.
                        // An empty array or a zero-length final entry falls through to false.
                        if (isLast && count == lastTimesIndex) return true;
                    }
                    else
                    {
                        return false;
                    }
                }

                hasUpDataPackage += frameCountArray[index];
            }

            return false;
        }

        public bool EraseFlash(int chipID, DataInfomation[] dataInfomations, IProgressHandler handle)
        {
            // DeviceStatus is set before validation, so a rejected call still changes it.
            DeviceStatus = DownloadStatus.Erase;

            if (dataInfomations == null) return false;
            if (!PowerOn()) return false;
            // Total blocks is each entry's length divided by BLOCK_SIZE, rounded up, summed over
            // all entries; progress is scaled against it.
            var totalBlock = dataInfomations.Sum(index =>
            {
                var right = index.Length / BLOCK_SIZE;
                var left = index.Length % BLOCK_SIZE == 0 ? 0 : 1;
                return right + left;
            });

            var hasDoneBlock = 0;

            var cmd = new byte[ErasesSpiFlashDataCmd.Length + 4];
            Buffer.BlockCopy(ErasesSpiFlashDataCmd, 0, cmd, 0, ErasesSpiFlashDataCmd.Length);

            // The expected reply is the erase command followed by one zero byte, the same shape
            // PowerOn checks.
            var verifyCommand = new byte[ErasesSpiFlashDataCmd.Length + 1];
            Buffer.BlockCopy(ErasesSpiFlashDataCmd, 0, verifyCommand, 0, ErasesSpiFlashDataCmd.Length);

            for (var index = 0; index < dataInfomations.Length; ++index)
            {
                var dataInfomation = dataInfomations[index];

                var blockBase = dataInfomation.Length / BLOCK_SIZE;
                var blockLeft = dataInfomation.Length % BLOCK_SIZE == 0 ? 0 : 1;
                var times = blockBase + blockLeft;

                var isLast = index == (dataInfomations.Length - 1);

                // if index info last, times -1
                var lastTimesIndex = isLast ? times - 1 : 0;
                for (var block = 0; block < times; ++block)
                {
                    // Each erase targets one whole block, addressed as (StartBlock + block) *
                    // BLOCK_SIZE.
                    Buffer.BlockCopy(BitConverter.GetBytes((block + dataInfomation.StartBlock) * BLOCK_SIZE), 0, cmd, ErasesSpiFlashDataCmd.Length, 4);

                    byte[] data;
                    if (UsbKernal.DeviceWrite_BULK(cmd, Timeout: 5000) &&
                        UsbKernal.DeviceRead_BULK(ReadDataCount, out data))
                    {
                        if (!VerifyCommand(verifyCommand, data)) return false;
                        // Progress tops out at 99 during erasing; 100 is sent only on success. For
                        // example, with 4 blocks in total, after the second block 99*2/4 = 49.
                        handle.ProgressChange(99 * (block + 1 + hasDoneBlock) / totalBlock);

                        if (isLast && block == lastTimesIndex)
                        {
                            handle.ProgressChange(100);
                            return true;
                        } 
                    }
                    else
                    {
                        return false;
                    }
                }

                hasDoneBlock += times;
            }

            return false;
        }

        public bool DownloadData(int chipID, DataBuffer[] datas, IProgressHandler handle, CancellationToken cancellationToken)
        {
            DeviceStatus = DownloadStatus.Download;
            if (datas == null) return false;
            // Any buffer with null or empty data rejects the whole download before power is
            // touched.
            if (datas.Any(data => data.Data == null || data.Data.Length == 0)) return false;

            if (!PowerOn()) return false;
            // 10% is reported once power is on; frame progress then fills the 10 to 99 range.
            handle.ProgressChange(10);

            var frameCountArray = new int[datas.Length];

            for (var i = 0; i < datas.Length; i++)
            {
                frameCountArray[i] = (datas[i].Data.Length / MaxPacketSize) +
                                     (datas[i].Data.Length % MaxPacketSize == 0 ? 0 : 1);
            }

            var totalFrameCount = frameCountArray.Sum();
            var downloadedFrameCount = 0;

            var verifyCommand = new byte[DownloadSpiFlashDataCmd.Length + 1];
            Buffer.BlockCopy(DownloadSpiFlashDataCmd, 0, verifyCommand, 0, DownloadSpiFlashDataCmd.Length);

            // Frame layout is the 2-byte command, then a 4-byte address, then up to MaxPacketSize
            // payload bytes.
            var magicCommandLength = DownloadSpiFlashDataCmd.Length + 4;
            var cmd = new byte[magicCommandLength + MaxPacketSize];
            Buffer.BlockCopy(DownloadSpiFlashDataCmd, 0, cmd, 0, DownloadSpiFlashDataCmd.Length);
            for (var index = 0; index < datas.Length; index++)
            {
                var data = datas[index];
                var times = frameCountArray[index];
                var isLast = index == (datas.Length - 1);

                // Calculate last packet data length.
                var lastTimesIndex = times - 1;
                for (var count = 0; count < times; count++)
                {
                    // Assign write data to buffer.
                    var length = MaxPacketSize;
                    if (count == lastTimesIndex)
                    {
                        // Because cmd is reused across frames, a short final frame would otherwise
                        // carry leftover bytes from the previous frame after its data; the zeroing
                        // below clears that tail.
                        length = data.Data.Length % MaxPacketSize;

                        if (length == 0)
                        {
                            length = MaxPacketSize;
                        }
                        else
                        {
                            // Reset the rest of the packet as zero if the last data does not fill a whole packet.
                            Buffer.BlockCopy(new byte[MaxPacketSize - length], 0, cmd,
                                magicCommandLength + length,
                                MaxPacketSize - length);
                        }
                    }

                    Buffer.BlockCopy(BitConverter.GetBytes(data.StartBlock * BLOCK_SIZE + count * MaxPacketSize), 0,
                        cmd, DownloadSpiFlashDataCmd.Length,
                        4);
                    Buffer.BlockCopy(data.Data, count * MaxPacketSize, cmd, magicCommandLength, length);

                    // Send firmware data.
                    if (cancellationToken.IsCancellationRequested) return false;
                    byte[] writeResult;
                    if (UsbKernal.DeviceWrite_BULK(cmd, Timeout: 5000) &&
                        UsbKernal.DeviceRead_BULK(ReadDataCount, out writeResult))
                    {
                        if (cancellationToken.IsCancellationRequested) return false;
                        if (!VerifyCommand(verifyCommand, writeResult)) return false;
                        if (cancellationToken.IsCancellationRequested) return false;

                        // Example: with 4 frames in total, after the second frame 89*2/4 + 10 =
                        // 54.
                        handle.ProgressChange(89 * (count + 1 + downloadedFrameCount) / totalFrameCount + 10);
                        // Every frame except the final one of the final buffer goes on to the next
                        // frame.
                        if (!isLast || count != lastTimesIndex) continue;
                        handle.ProgressChange(100);
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }

                downloadedFrameCount += times;
            }

            return false;
        }

        public bool VerifyData(int chipID, DataBuffer[] datas, IProgressHandler handle, CancellationToken cancellationToken = default)
        {
            DeviceStatus = DownloadStatus.Verify;
            // A null or empty buffer array fails verification immediately.
            if (datas == null || datas.Length < 1) return false;

            var dataInfomation = new DataInfomation[datas.Length];
            for (var index = 0; index < datas.Length; index++)
            {
                // Each upload request mirrors a given buffer's length and start block, so the
                // read-back covers exactly the written range.
                dataInfomation[index] = new DataInfomation(datas[index].Data.Length, datas[index].StartBlock);
            }

            // Reading back reuses UploadData, so the upload's progress reports go to the same
            // handler.
            if (!UploadData(chipID, dataInfomation, out var uploadData, handle, cancellationToken) || uploadData.Length < 1) return false;
            // Avoid index of data buffers out of bound.
            var i = 0;
            while (i < uploadData.Length)
            {
                if (uploadData[i] == null || uploadData[i].Data.Length != datas[i].Data.Length) return false;
                // Any differing byte at any position fails the check.
                if (datas[i].Data.Where((t, idx) => t != uploadData[i].Data[idx]).Any()) return false;
                i++;
            }

            return true;
        }

        /// <summary>
        /// Sends the quad-mode frame with one flag byte: 1 to enable, 0 to disable.
        /// </summary>
        public bool QuadModeControl(bool enable)
        {
            if (!PowerOn()) return false;
            var sndCmd = new List<byte>(QEModeSpiFlashDataCmd) { (byte)(enable ? 1 : 0) };

            byte[] recieve;
            if (!UsbKernal.DeviceWrite_BULK(sndCmd.ToArray(), Timeout: 5000)) return false;
            if (!UsbKernal.DeviceRead_BULK(ReadDataCount, out recieve)) return false;
            // Disabling counts as success once the transfers complete; the reply is only checked
            // when enabling.
            return !enable || VerifyCommand(sndCmd, recieve);
        }

        public bool OutputVoltageControl(VoltageType voltageType)
        {
            if (!PowerOn()) return false;
            
            int voltageValue;
            switch (voltageType)
            {
                case VoltageType._1_8:
                    voltageValue = 0x10;  // vdd control bit 4 is high
                    break;
                case VoltageType._3_3:
                    voltageValue = 0x40; // vdd control bit 6 is high
                    break;
                default:
                    voltageValue = 0x20; // vdd control bit 5 is high
                    break;
            }

            // The frame is the VDD command followed by one control byte. PowerStatus reads these
            // same high-nibble values back.
            var sndCmd = new List<byte>(VddSettingCmd) { (byte)voltageValue };

            byte[] recieve;
            if (!UsbKernal.DeviceWrite_BULK(sndCmd.ToArray(), Timeout: 5000)) return false;
            if (!UsbKernal.DeviceRead_BULK(ReadDataCount, out recieve)) return false;
            return VerifyCommand(sndCmd, recieve);
        }

        /// <summary>
        /// Reports success without sending anything to the device.
        /// </summary>
        public bool ResetEvChip()
        {
            return true;
        }

        public bool SpecialResetEvChip()
        {
            if (!PowerOn()) return false;

            List<byte> tmp = new List<byte>(ResetChipCmd);
            byte[] recieve;
            if (!UsbKernal.DeviceWrite_BULK(tmp.ToArray(), Timeout: 5000)) return false;
            if (!UsbKernal.DeviceRead_BULK(ReadDataCount, out recieve)) return false;

            // The expected reply is the reset command followed by a zero byte.
            tmp.Add(0);
            return VerifyCommand(tmp, recieve);
        }

        #endregion
 
        #region CMD

        /// <summary>
        /// Returns false when the status query fails. It skips the power-on frame when the device
        /// already reports power on.
        /// </summary>
        internal bool PowerOn()
        {
            Tuple<bool, bool, VoltageType> result = PowerStatus();

            if (!result.Item1) return false; // different EvChip IO card
            if (result.Item2) return true; // already power on

            List<byte> tmp = new List<byte>(PowerOnCmd);
            byte[] recieve;
            if (UsbKernal.DeviceWrite_BULK(tmp.ToArray(), Timeout: 5000) &&
                UsbKernal.DeviceRead_BULK(ReadDataCount, out recieve))
            {
                tmp.Add(0);
                return VerifyCommand(tmp, recieve);
            }

            return false;
        }

        internal bool PowerOff()
        {
            Tuple<bool, bool, VoltageType> result = PowerStatus();

            if (!result.Item1) return false; // different EvChip IO card
            if (!result.Item2) return true; // already power off

            return EnforcePowerOff();
        }

        /// <summary>
        /// Sends power-off without checking the current state first; PowerOff calls this only when
        /// power is on.
        /// </summary>
        internal bool EnforcePowerOff()
        {
            List<byte> tmp = new List<byte>(PowerOffCmd);
            byte[] recieve;
            if (UsbKernal.DeviceWrite_BULK(tmp.ToArray(), Timeout: 5000) &&
                UsbKernal.DeviceRead_BULK(ReadDataCount, out recieve))
            {
                tmp.Add(0);
                return VerifyCommand(tmp, recieve);
            }

            return false;
        }

        /// <summary>
        /// Item1 is whether the status read succeeded, Item2 is the power bit, and Item3 is the
        /// voltage. On failure, it returns false, false and the value -1 cast to VoltageType.
        /// </summary>
        internal Tuple<bool, bool, VoltageType> PowerStatus()
        {
            List<byte> tmp = new List<byte>(ReadStatusCmd);
            byte[] recieve;
            if (!UsbKernal.DeviceWrite_BULK(tmp.ToArray(), Timeout: 5000) ||
                !UsbKernal.DeviceRead_BULK(ReadDataCount, out recieve))
                return Tuple.Create(false, false, (VoltageType)(-1));

            byte[] result = new byte[2];
            Buffer.BlockCopy(recieve, 0, result, 0, result.Length);
            if (!VerifyCommand(tmp, result)) return Tuple.Create(false, false, (VoltageType)(-1));

            // Bit 0 of the third reply byte is the power flag; the high nibble selects the
            // voltage.
            var isPowerOn = (recieve[2] & 0x01) == 0x01;
            int voltageValue = recieve[2] & 0xf0;
            VoltageType voltageType;
            switch (voltageValue)
            {
                case 0x10:
                    voltageType = VoltageType._1_8;
                    break;
                case 0x40:
                    voltageType = VoltageType._3_3;
                    break;
                // Any nibble other than 0x10 or 0x40 maps to _2_5, including 0x20 and 0.
                default:
                    voltageType = VoltageType._2_5;
                    break;
            }

            return Tuple.Create(true, isPowerOn, voltageType);
        }

        /// <summary>
        /// Powers on first, then sends one mode byte: 1 for Flash and 0 for any other mode.
        /// </summary>
        internal bool SetBootMode(BootMode mode)
        {
            if (!PowerOn()) return false;
            var sndCmd = new List<byte>(BootModeSpiFlashDataCmd) { (byte)(mode == BootMode.Flash ? 1 : 0) };

            byte[] recieve;
            if (!UsbKernal.DeviceWrite_BULK(sndCmd.ToArray(), Timeout: 5000)) return false;
            if (!UsbKernal.DeviceRead_BULK(ReadDataCount, out recieve)) return false;
            return VerifyCommand(sndCmd, recieve);
        }

        internal int GetWriterModeErrorMessage()
        {
            var firmwareVersion = UsbKernal.GetFirmwareVersion();

            // Firmware versions from MaxPacketSize up to 0x164 skip the query and get -1.
            if (firmwareVersion >= MaxPacketSize && firmwareVersion < 0x164) return -1;

            var message = -1;
            var sndCmd = new List<byte>(WriterModeErrorMessageCmd);
            byte[] recieve;
            if (UsbKernal.DeviceWrite_BULK(sndCmd.ToArray(), Timeout: 5000) &&
                UsbKernal.DeviceRead_BULK(10, out recieve) && recieve != null && recieve.Length == 10)
            {
                // Only a reply of exactly 10 bytes is read. The message is the int in bytes 6 to
                // 9; otherwise the result stays -1.
                message = BitConverter.ToInt32(recieve, 6);
            }

            return message;
        }

        /// <summary>
        /// Uses the UploadData overload that takes a command array, not the block-based UploadData
        /// above.
        /// </summary>
        internal bool UploadSpiFlashData(int dataLength, out byte[] uploadData)
        {
            return UploadData(UploadSpiFlashDataCmd, dataLength, out uploadData);
        }

        #endregion
    }
}
