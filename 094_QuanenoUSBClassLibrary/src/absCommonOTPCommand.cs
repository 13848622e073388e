/*
 * Frames a command protocol spoken with a device over bulk USB through IUsbKernal, and lays out an
 * option table image. Each command starts with a two-byte code, and two-way replies must echo that
 * code before the rest of the reply is read. Bulk data is cut into 256-byte packets, each carrying
 * a 4-byte offset, and every download is read back in full and compared. Subclasses supply a
 * timeout and the table that turns device status bytes into MessageCode values.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.USBClassLibrary.Core;
using Quaneno.USBClassLibrary.Util;
using Quaneno.Util;

#endregion

namespace Quaneno.USBClassLibrary
{
    public abstract class absCommonOTPCommand
    {
        /// <summary>
        /// Data bytes per packet; downloads slice by it, and uploads use it together with
        /// ReadDataCount.
        /// </summary>
        internal const int MaxPacketSize = 256;
        /// <summary>
        /// Size limits checked before a transfer: 16 MiB for SPI data, 128 KiB for system backup
        /// and option data, and 64 KiB for program information.
        /// </summary>
        internal const int MaxSpiDataSize = 16777216;
        internal const int MaxOptionSize = 131072;
        internal const int MaxProgramInfoSize = 65536;

        /// <summary>
        /// Each command code pairs a byte with its bitwise complement, for example 0x50 with 0xAF;
        /// a two-way reply must repeat the pair exactly.
        /// </summary>
        private static byte[] DownloadOtpBinFileCmd
        {
            get;
        } = { 0x50, 0xAF };
        private static byte[] DownloadSpiBinFileCmd
        {
            get;
        } = { 0x51, 0xAE };
        private static byte[] DownloadSysBackupFileCmd
        {
            get;
        } = { 0x52, 0xAD };
        private static byte[] DownloadOptionFileCmd
        {
            get;
        } = { 0x53, 0xAC };
        private static byte[] DownloadProgramInfoCmd
        {
            get;
        } = { 0x54, 0xAB };
        private static byte[] UploadOtpBinFileCmd
        {
            get;
        } = { 0x60, 0x9F };
        private static byte[] UploadSpiBinFileCmd
        {
            get;
        } = { 0x61, 0x9E };
        private static byte[] UploadSysBackupFileCmd
        {
            get;
        } = { 0x62, 0x9D };
        private static byte[] UploadOptionFileCmd
        {
            get;
        } = { 0x63, 0x9C };
        private static byte[] UploadProgramInfoCmd
        {
            get;
        } = { 0x64, 0x9B };
        private static byte[] SetOperationModeCmd
        {
            get;
        } = { 0x70, 0x8F };
        private static byte[] StartOperationCmd
        {
            get;
        } = { 0x71, 0x8E };
        private static byte[] SetDeviceConfigCmd
        {
            get;
        } = { 0x72, 0x8D };
        private static byte[] FirmwareUpdateCmd
        {
            get;
        } = { 0x73, 0x8C };
        private static byte[] CheckAllFinishCmd
        {
            get;
        } = { 0x74, 0x8B };
        protected static byte[] ReadOtpChipIdCmd
        {
            get;
        } = { 0x75, 0x8A };
        protected static byte[] ReadOtpSpiIdCmd
        {
            get;
        } = { 0x76, 0x89 };

        /// <summary>
        /// Up to three attempts per exchange; with a delay of zero, Thread.Sleep only gives up the
        /// rest of the time slice.
        /// </summary>
        private const int RetryTimes = 3;
        private const int delayTimeMs = 0;
        /// <summary>
        /// Bytes requested per read: 0x102 = 258, room for a 256-byte packet after the two-byte
        /// command echo.
        /// </summary>
        internal uint ReadDataCount = 0x102;
        /// <summary>
        /// StartOperation looks device status bytes up in MessageCodeTable.
        /// </summary>
        internal abstract int Timeout { get; }
        internal abstract Dictionary<int, MessageCode> MessageCodeTable { get; }

        internal absCommonOTPCommand(IUsbKernal usbKernal)
        {
            UsbKernal = usbKernal;
        }

        protected IUsbKernal UsbKernal { get; }

        internal virtual bool OneWayCommandData(byte[] writeData)
        {
            // Tries the bulk write, with 5000 as its timeout argument, up to three times and
            // returns on the first success.
            for (var retry = 0; retry < RetryTimes; retry++)
            {
                if (UsbKernal.DeviceWrite_BULK(writeData, 5000))
                {
                    return true;
                }
                Thread.Sleep(delayTimeMs);
            }
            return false;
        }

        internal virtual bool TwoWayCommandData(byte[] writeCommandByte, out byte[] uploadBuf, int timeOut = -1, bool checkLength = true)
        {
            // Starts empty, so callers still get a non-null buffer when no write succeeds.
            uploadBuf = new byte[] { };
            for (var retry = 0; retry < RetryTimes; retry++)
            {
                // A failed read repeats the whole exchange, write included, so the device receives
                // the command again; a failed write retries at once without the sleep.
                if (UsbKernal.DeviceWrite_BULK(writeCommandByte, 5000))
                {
                    if (UsbKernal.DeviceRead_BULK_Ex(ReadDataCount, out uploadBuf, timeOut, checkLength))
                    {
                        return true;
                    }
                    Thread.Sleep(delayTimeMs);
                }
            }
            return false;
        }

        internal bool DownloadData(byte[] command, byte[] dataBytes, IProgressHandler handle)
        {
            int totalDataLength = dataBytes.Length;
            // Rounds up to whole packets: 600 bytes give 2 full packets plus 1, so 3 packets at
            // offsets 0, 256 and 512 holding 256, 256 and 88 bytes.
            int downloadCount = (totalDataLength / MaxPacketSize) + ((totalDataLength % MaxPacketSize) > 0 ? 1 : 0);
            int count = 0;
            var oneWayResult = true;
            // Stops at the first packet whose write fails after its retries; empty data gives zero
            // packets, and the method returns true without writing anything.
            while (count < downloadCount && oneWayResult)
            {
                int dataStartAddress = MaxPacketSize * count++;
                int packSize = ((totalDataLength - dataStartAddress) > MaxPacketSize) ? MaxPacketSize : (totalDataLength - dataStartAddress);
                // Each packet is the command code, then a 4-byte offset in host byte order
                // (little-endian on x86/x64), then the data slice.
                byte[] address = BitConverter.GetBytes(dataStartAddress);
                byte[] downloadData = new byte[packSize];
                Array.Copy(dataBytes, dataStartAddress, downloadData, 0, packSize);

                var tmpCmdList = new List<byte>();
                tmpCmdList.AddRange(command);
                tmpCmdList.AddRange(address);
                tmpCmdList.AddRange(downloadData);
                byte[] commandBytes = tmpCmdList.ToArray();

                oneWayResult = OneWayCommandData(commandBytes);

                if (handle != null)
                {
                    // Progress is the share of packets sent so far, 33, 66 and then 100 in the
                    // 3-packet example, and it is reported even for a packet that failed.
                    handle.ProgressChange((count * 100) / downloadCount);
                }
            }
            if (count == downloadCount && oneWayResult)
            {
                return true;
            }
            return false;
        }

        internal bool DownloadOtpBinFile(byte[] downloadData, IProgressHandler handle)
        {
            // All three steps run even when the download fails; success needs the write, a full
            // read-back of the same length, and byte-for-byte equality.
            bool write = DownloadData(DownloadOtpBinFileCmd, downloadData, handle);
            bool result = UploadOtpBinFile(downloadData.Length, out var uploadData);
            bool verify = downloadData.SequenceEqual(uploadData);
            return write && result && verify;
        }
        internal bool DownloadSpiBinFile(byte[] downloadData, IProgressHandler handle)
        {
            // Data over 16 MiB is refused before anything is sent.
            if (downloadData.Length > MaxSpiDataSize)
            {
                return false;
            }
            bool write = DownloadData(DownloadSpiBinFileCmd, downloadData, handle);
            bool result = UploadSpiBinFile(downloadData.Length, out var uploadData);
            bool verify = downloadData.SequenceEqual(uploadData);
            return write && result && verify;
        }
        internal bool DownloadSysBackupFile(byte[] downloadData, IProgressHandler handle)
        {
            // System backup data shares the 128 KiB option limit.
            if (downloadData.Length > MaxOptionSize)
            {
                return false;
            }
            bool write = DownloadData(DownloadSysBackupFileCmd, downloadData, handle);
            bool result = UploadSysBackupFile(downloadData.Length, out var uploadData);
            bool verify = downloadData.SequenceEqual(uploadData);
            return write && result && verify;
        }
        internal bool DownloadOptionFile(byte[] downloadData)
        {
            if (downloadData.Length > MaxOptionSize)
            {
                return false;
            }
            // No progress handler is passed, so option and program info downloads report no
            // progress.
            bool write = DownloadData(DownloadOptionFileCmd, downloadData, null);
            bool result = UploadOptionFile(downloadData.Length, out var uploadData);
            bool verify = downloadData.SequenceEqual(uploadData);
            return write && result && verify;
        }
        internal bool DownloadProgramInfo(byte[] downloadData)
        {
            if (downloadData.Length > MaxProgramInfoSize)
            {
                return false;
            }
            bool write = DownloadData(DownloadProgramInfoCmd, downloadData, null);
            bool result = UploadProgramInfo(downloadData.Length, out var uploadData);
            bool verify = downloadData.SequenceEqual(uploadData);
            return write && result && verify;
        }

        protected bool UploadData(byte[] command, int dataLength, out byte[] dataBytes, byte setVddIndex = 0)
        {
            // When the method fails part way, callers get this zero-filled array of the requested
            // size, not the partial data.
            dataBytes = new byte[dataLength];
            List<byte> tmpPackageList = new List<byte>();
            // Same rounding as DownloadData; a dataLength of 0 sends nothing and succeeds with an
            // empty array.
            int loopCount = (dataLength / MaxPacketSize) + ((dataLength % MaxPacketSize) > 0 ? 1 : 0);
            var loopNum = 0;
            var index = 0;
            while (loopNum < loopCount)
            {
                // index is the offset sent with this request. It advances by 0x100 only after a
                // full packet, and the final short packet takes what remains: for 600 bytes,
                // offsets 0, 256 and 512 keep 256, 256 and 88 bytes.
                byte[] address = BitConverter.GetBytes(index);
                List<byte> cmdAddrList = new List<byte>();
                cmdAddrList.AddRange(command);
                cmdAddrList.AddRange(address);
                // A VDD index of zero means none; a nonzero value adds one byte after the offset.
                if (setVddIndex != 0)
                {
                    cmdAddrList.Add(setVddIndex);
                }
                long packageLength;
                if ((dataLength - index) < MaxPacketSize)
                {
                    packageLength = dataLength - index;
                }
                else
                {
                    packageLength = MaxPacketSize;
                    index += 0x100;
                }
                byte[] cmdAddrBytes = cmdAddrList.ToArray();
                if (TwoWayCommandData(cmdAddrBytes, out var uploadData))
                {
                    // The reply's first two bytes must echo the command; data starts at byte 2,
                    // and bytes beyond packageLength are ignored.
                    byte[] rcvCommand = { uploadData[0], uploadData[1] };
                    if (!VerifyCommand(command, rcvCommand))
                    {
                        return false;
                    }

                    byte[] tmpPackage = new byte[packageLength];
                    Array.Copy(uploadData, 2, tmpPackage, 0, packageLength);
                    tmpPackageList.AddRange(tmpPackage);
                }
                else
                {
                    return false;
                }
                loopNum++;
            }

            // Checks that the packets add up to exactly the requested length before replacing the
            // output buffer.
            if (tmpPackageList.Count != dataLength)
            {
                return false;
            }

            dataBytes = tmpPackageList.ToArray();
            return true;
        }
        protected static bool VerifyCommand(IEnumerable<byte> downloadCommand, IEnumerable<byte> uploadCommand)
        {
            return downloadCommand.SequenceEqual(uploadCommand);
        }
        internal bool UploadOtpBinFile(int dataLength, out byte[] uploadData)
        {
            return UploadData(UploadOtpBinFileCmd, dataLength, out uploadData);
        }
        internal bool UploadSpiBinFile(int dataLength, out byte[] uploadData)
        {
            // A request over the limit returns false with an empty buffer, without contacting the
            // device.
            if (dataLength > MaxSpiDataSize)
            {
                uploadData = new byte[] { };
                return false;
            }
            return UploadData(UploadSpiBinFileCmd, dataLength, out uploadData);
        }
        internal bool UploadSysBackupFile(int dataLength, out byte[] uploadData)
        {
            if (dataLength > MaxOptionSize)
            {
                uploadData = new byte[] { };
                return false;
            }
            return UploadData(UploadSysBackupFileCmd, dataLength, out uploadData);
        }
        internal bool UploadOptionFile(int dataLength, out byte[] uploadData)
        {
            if (dataLength > MaxOptionSize)
            {
                uploadData = new byte[] { };
                return false;
            }
            return UploadData(UploadOptionFileCmd, dataLength, out uploadData);
        }
        internal bool UploadProgramInfo(int dataLength, out byte[] uploadData)
        {
            return UploadData(UploadProgramInfoCmd, dataLength, out uploadData);
        }

        /// <summary>
        /// Encodes a chip action and an external memory action as two 16-bit values and sends them
        /// with their complements. Succeeds only when the reply echoes the command and returns the
        /// same two values.
        /// </summary>
        internal bool SetOperationMode(DeviceAction deviceAction, bool byPassMode, bool ftTest)
        {
            List<byte> tmpCmdByteList = new List<byte>();
            tmpCmdByteList.AddRange(SetOperationModeCmd);
            short chipAction = 0;
            short memoryAction = 0;
            if (deviceAction.ChipAction.Enable)
            {
                // Modes AG, AH and AI go into the high byte with the low byte zero. Any other mode
                // stays in the low byte, with None becoming 7, and FT testing sets bit 6, so a
                // mode value of 3 becomes 67.
                if (new List<ChipActionMode>() { ChipActionMode.AG, ChipActionMode.AH, ChipActionMode.AI }.Contains(deviceAction.ChipAction.Mode))
                {
                    chipAction = (short)(((short)deviceAction.ChipAction.Mode & 0xFF) << 8);
                }
                else
                {
                    chipAction = deviceAction.ChipAction.Mode == ChipActionMode.None ? (short)7 : (short)deviceAction.ChipAction.Mode;
                    if (ftTest)
                    {
                        chipAction |= 64;
                    }
                }
            }
            if (deviceAction.ExternalMemoryAction.Enable)
            {
                // NONE becomes 14. FLASH without bypass moves the value up one nibble (14 gives
                // 0xE0), EEPROM moves it to the high byte (14 gives 0x0E00), and every other case
                // leaves it unshifted.
                memoryAction = deviceAction.ExternalMemoryAction.Mode == ExternalMemoryActionMode.NONE ? (short)14 : (short)deviceAction.ExternalMemoryAction.Mode;
                if (deviceAction.ExternalMemoryAction.Type == ExternalMemoryType.FLASH && !byPassMode)
                {
                    memoryAction <<= 4;
                }
                if (deviceAction.ExternalMemoryAction.Type == ExternalMemoryType.EEPROM)
                {
                    memoryAction <<= 8;
                }
            }
            var setOperationMode = GetActionCombinationData(chipAction, memoryAction);
            tmpCmdByteList.AddRange(setOperationMode);
            byte[] cmdByte = tmpCmdByteList.ToArray();
            // The read gets timeout -1 and no length check; the reply carries the echo, then both
            // values in bytes 2 to 5.
            if (TwoWayCommandData(cmdByte, out var result, -1, false))
            {
                byte[] cmd = { result[0], result[1] };
                if (!VerifyCommand(SetOperationModeCmd, cmd))
                {
                    return false;
                }
                // Values are read back in host byte order, the same order in which they were sent.
                short otpActionValue = BitConverter.ToInt16(result, 2);
                short externalMemoryActionValue = BitConverter.ToInt16(result, 4);
                if (otpActionValue == chipAction && externalMemoryActionValue == memoryAction)
                {
                    return true;
                }
            }
            return false;
        }
        internal MessageCode StartOperation(ActionType actionType, ExternalMemoryType externalMemoryType, bool ftTest)
        {
            List<byte> tmpCmdByteList = new List<byte>();
            tmpCmdByteList.AddRange(StartOperationCmd);
            // Values come from OtpUtils.ActionTypeConvert rather than from a DeviceAction. FT
            // testing sets bit 6 and EEPROM moves the memory value to the high byte, with no FLASH
            // nibble shift.
            var (chipAction, memoryAction) = OtpUtils.ActionTypeConvert(actionType);
            if (ftTest)
            {
                chipAction |= 64;
            }
            if (externalMemoryType == ExternalMemoryType.EEPROM)
            {
                memoryAction <<= 8;
            }
            var setOperationMode = GetActionCombinationData(chipAction, memoryAction);
            tmpCmdByteList.AddRange(setOperationMode);
            byte[] cmdByte = tmpCmdByteList.ToArray();
            // This read gets the longest timeout argument in the class, 600 * 1000.
            if (TwoWayCommandData(cmdByte, out var result, 600 * 1000, false))
            {
                byte[] cmd = { result[0], result[1] };
                if (!VerifyCommand(StartOperationCmd, cmd))
                {
                    return MessageCode.EXECUTE_ACTION_FAIL;
                }
                // Matching values mean success. Otherwise byte 2 is looked up in the subclass's
                // MessageCodeTable, with FAIL for codes it lacks; a wrong echo gives
                // EXECUTE_ACTION_FAIL, and a failed exchange gives FAIL.
                short chip = BitConverter.ToInt16(result, 2);
                short memory = BitConverter.ToInt16(result, 4);
                if (chip == chipAction && memory == memoryAction)
                {
                    return MessageCode.SUCCESS;
                }
                return MessageCodeTable.ContainsKey(result[2]) ? MessageCodeTable[result[2]] : MessageCode.FAIL;
            }
            return MessageCode.FAIL;
        }

        /// <summary>
        /// Builds 8 bytes: the chip value, the memory value, then the complement of each, all
        /// 16-bit in host order. Example: chip 7 and memory 0xE0 give 07 00 E0 00 F8 FF 1F FF.
        /// </summary>
        private static IEnumerable<byte> GetActionCombinationData(short otpActionValue, short externalMemoryActionValue)
        {
            var retByteList = new List<byte>();
            byte[] otpAction = BitConverter.GetBytes(otpActionValue);
            byte[] externalAction = BitConverter.GetBytes(externalMemoryActionValue);

            byte[] notOtpAction = BitConverter.GetBytes((short)~otpActionValue);
            byte[] notExternalAction = BitConverter.GetBytes((short)~externalMemoryActionValue);

            retByteList.AddRange(otpAction);
            retByteList.AddRange(externalAction);
            retByteList.AddRange(notOtpAction);
            retByteList.AddRange(notExternalAction);
            return retByteList.ToArray();
        }

        /// <summary>
        /// Returns false when the exchange itself fails or the echo does not match.
        /// </summary>
        internal bool SetDeviceConfig(uint deviceConfig)
        {
            // The config goes out as four bytes in host order after the command code; reply bytes
            // beyond the echo are not examined.
            byte[] deviceConfigBytes = BitConverter.GetBytes(deviceConfig);
            List<byte> tmpCmdByteList = new List<byte>();
            tmpCmdByteList.AddRange(SetDeviceConfigCmd);
            tmpCmdByteList.AddRange(deviceConfigBytes);
            byte[] cmdByte = tmpCmdByteList.ToArray();
            if (TwoWayCommandData(cmdByte, out var result, -1, false))
            {
                byte[] cmd = { result[0], result[1] };
                if (!VerifyCommand(SetDeviceConfigCmd, cmd))
                {
                    return false;
                }
                return true;
            }
            return false;
        }
        internal bool FirmwareUpdate()
        {
            // Only the command code is sent; success needs the echo plus a zero status in byte 2.
            if (TwoWayCommandData(FirmwareUpdateCmd, out var result, -1, false))
            {
                byte[] cmd = { result[0], result[1] };
                if (!VerifyCommand(FirmwareUpdateCmd, cmd))
                {
                    return false;
                }
                if (result[2] == 0)
                {
                    return true;
                }
            }
            return false;
        }
        internal bool CheckAllFinish()
        {
            // Same exchange as FirmwareUpdate with its own code: echo plus a zero status in byte
            // 2.
            if (TwoWayCommandData(CheckAllFinishCmd, out var result, -1, false))
            {
                byte[] cmd = { result[0], result[1] };
                if (!VerifyCommand(CheckAllFinishCmd, cmd))
                {
                    return false;
                }
                if (result[2] == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Lays out a byte image in fixed regions: a 16-byte header and one 16-byte entry per chip
        /// from offset 0, an optional EEPROM size at 3084, writer mode data from 3088 with MTP
        /// parameters at 3252, the SPI flash table at 0xD00, and the option bytes from 0x1000.
        /// Writing past the MemoryStream's end zero-fills the gap, so unwritten areas read as zero.
        /// </summary>
        internal static byte[] GenerateOptionTableData(
            IBinFile binFile,
            Otp otp,
            OptionTableResult optionTableResult,
            WriterConfigData config)
        {
            // Skip offsets are doubled unless the chip's data mode is BYTE, so a skip key of 0x10
            // becomes 0x20.
            int chipIdMultipier = ChipInformationService.ChipDataMode(otp) == DataMode.BYTE ? 1 : 2;
            // With no chips, an empty array is returned before anything is written.
            if (optionTableResult.OptionInfos.Count == 0)
            {
                return new byte[0];
            }

            int chipCount = optionTableResult.OptionInfos.Count;
            int optionStartAddr = optionTableResult.OptionStartAddress;
            int optionSize = optionTableResult.OptionSize;
            byte[] otpMode = new byte[4];

            var ms = new System.IO.MemoryStream();
            // Header: chip count, option start address, option size and four zero bytes, each 4
            // bytes in host order.
            ms.Write(BitConverter.GetBytes(chipCount), 0, 4);
            ms.Write(BitConverter.GetBytes(optionStartAddr), 0, 4);
            ms.Write(BitConverter.GetBytes(optionSize), 0, 4);
            ms.Write(otpMode, 0, 4);
            // Each chip's option bytes sit at 0x1000 plus its index times optionSize; with
            // optionSize 0x200, the second chip starts at 0x1200, matching the copy loop at 0x1000
            // below.
            int chipOptionStartAddr = 0x1000;

            bool isMcp = false;
            foreach (var info in optionTableResult.OptionInfos)
            {
                // isMcp ends up holding the flag of the last chip in the table.
                isMcp = info.Key.IsMCP;
                // Each entry is 16 bytes: two 16-bit chip IDs, the 4-byte option start, then two
                // 4-byte checksums.
                var id0 = BitConverter.GetBytes((short)(info.Key.ChipId0));
                var id1 = BitConverter.GetBytes((short)(info.Key.ChipId1));
                ms.Write(id0, 0, 2);
                ms.Write(id1, 0, 2);
                ms.Write(BitConverter.GetBytes(chipOptionStartAddr), 0, 4);
                chipOptionStartAddr += optionSize;
                ms.Write(BitConverter.GetBytes(info.Value.OtpWithOptionChecksum), 0, 4);
                ms.Write(BitConverter.GetBytes(info.Value.OldTestCodeChecksum), 0, 4);
            }
            // The EEPROM size is written only for an enabled EEPROM action whose mask ROM body is
            // an NY8MaskRom with a nonzero size.
            if (config.DeviceAction.ExternalMemoryAction.Enable && config.DeviceAction.ExternalMemoryAction.Type == ExternalMemoryType.EEPROM)
            {
                var templateOtpId = Quaneno.Util.EnumEx.GetDescription(otp.Id);
                var nyMaskrom = Quaneno.Core.MaskRomManager.GetBody(templateOtpId) as Quaneno.Core.NY8MaskRom;
                if (!(nyMaskrom is null))
                {
                    var body = nyMaskrom as MicronMaskRomBase;

                    var eepromSizeInByte = body?.EEPROMSizeInByte ?? 0;
                    if (eepromSizeInByte != 0)
                    {
                        var eeprommLength = BitConverter.GetBytes(eepromSizeInByte);
                        // 3084 is 0xC0C, four bytes below the writer mode region at 3088.
                        ms.Position = 3084;
                        ms.Write(eeprommLength, 0, 4);
                    }
                }
            }
            if (otp.OtpDownloadInformation != null)
            {
                ms.Position = 3088;
                var offsets = OtpUtils.GetChipProbeSkipAddress(otp);
                // This layout is an enter mode byte, a program mode byte, a 2-byte skip count,
                // then 8 bytes per skip entry: the start scaled by the data mode factor, followed
                // by its 4-byte value.
                if (ChipInformationService.UseMcuTrimConfig(otp))
                {
                    // Option values are cut to their low byte, and a missing option gives 0.
                    ms.WriteByte((byte)(otp.OtpDownloadInformation.TryGetOption("WRITER_Enter_Mode", out ulong value) ? (int)value : 0));
                    ms.WriteByte((byte)(otp.OtpDownloadInformation.TryGetOption("WRITER_Program_Mode", out ulong programMode) ? (int)programMode : 0));
                    // Only the low two bytes of the count are written.
                    ms.Write(BitConverter.GetBytes(offsets.Count), 0, 2);
                    foreach (var offset in offsets)
                    {
                        var startAddr = offset.Key * chipIdMultipier;
                        ms.Write(BitConverter.GetBytes(startAddr), 0, 4);
                        ms.Write(BitConverter.GetBytes((int)offset.Value), 0, 4);
                    }
                    // 3252 is 0xCB4; the three MTP parameters follow as 4-byte values, each 0 when
                    // absent.
                    ms.Position = 3252;
                    var mtp1 = BitConverter.GetBytes((uint)(otp.OtpDownloadInformation.TryGetOption("MTP_Parameter1", out ulong mtpParameter1) ? (int)mtpParameter1 : 0));
                    var mtp2 = BitConverter.GetBytes((uint)(otp.OtpDownloadInformation.TryGetOption("MTP_Parameter2", out ulong mtpParameter2) ? (int)mtpParameter2 : 0));
                    var mtp3 = BitConverter.GetBytes((uint)(otp.OtpDownloadInformation.TryGetOption("MTP_Parameter3", out ulong mtpParameter3) ? (int)mtpParameter3 : 0));
                    ms.Write(mtp1, 0, 4);
                    ms.Write(mtp2, 0, 4);
                    ms.Write(mtp3, 0, 4);
                }
                else
                {
                    ms.WriteByte((byte)(otp.OtpDownloadInformation.TryGetOption("WRITER_Enter_Mode", out ulong value) ? ((int)value) : 0));
                    // For NY8T_VT002, a zero byte follows the enter mode, then a 2-byte flag that
                    // is 1 only when POS_MCU_TRIM_VIN1_VOLTAGE is switched ON.
                    if (otp.Family == ChipFamily.NY8T_VT002)
                    {
                        ms.WriteByte((byte)(0));
                        if (binFile.TryGetOption<Tuple<SwitchType, int, int>>(OptionItem.POS_MCU_TRIM_VIN1_VOLTAGE, out var option)
                            && option.Value.Item1 == Bin.Core.Options.SwitchType.ON)
                        {
                            ms.Write(BitConverter.GetBytes(1), 0, 2);
                        }
                        else
                        {
                            ms.Write(BitConverter.GetBytes(0), 0, 2);
                        }
                    }
                }
            }
            else
            {
                // Without download information, this region starts with four zero bytes.
                ms.Position = 3088;
                ms.Write(BitConverter.GetBytes(0), 0, 4);
            }

            var quanenoSPIFlash = OtpUtils.GetQuanenoSpiFlash(binFile, otp);
            var support12MSpeed = 0;
            // The bitwise | calls CheckCpVersion even when isMcp is already true.
            bool disableNoDelay = OtpUtils.CheckCpVersion() | isMcp;
            // support12MSpeed is 0 only for an enabled FLASH action whose SPI buffer is obtained
            // and whose SPI_FLASH_MODE is T_10M; any other case gives 1.
            if (config.DeviceAction.ExternalMemoryAction.Enable
                && config.DeviceAction.ExternalMemoryAction.Type == ExternalMemoryType.FLASH
                && BinFileFactory.GetSPIBuffer(binFile, out var buffer, out var bin).Ok
                && bin.TryGetOption<SPIFlashModeType>(OptionItem.SPI_FLASH_MODE, out var spiFlashMode)
                && spiFlashMode.Value == SPIFlashModeType.T_10M)
            {
                support12MSpeed = 0;
            }
            else
            {
                support12MSpeed = 1;
            }
            ms.Position = 0xD00;
            var chipCount_Spi = BitConverter.GetBytes((short)quanenoSPIFlash.Count);
            // Config word: bit 0 is support12MSpeed and bit 1 is disableNoDelay, so both set gives
            // 3.
            var config_Spi = BitConverter.GetBytes((short)(((disableNoDelay ? 1 : 0) << 1) | ((support12MSpeed & 0x01) << 0)));
            ms.Write(chipCount_Spi, 0, 2);
            ms.Write(config_Spi, 0, 2);
            foreach (var spi in quanenoSPIFlash)
            {
                // After the 4-byte count and config at 0xD00, each SPI entry packs the two ID
                // bytes high then low into 16 bits (0x12 and 0x34 give 0x1234), followed by a
                // 16-bit quad mode flag.
                var id = ((spi.ID0 << 8) & 0xFF00) | (spi.ID1 & 0xFF);
                ms.Write(BitConverter.GetBytes((short)id), 0, 2);
                ms.Write(BitConverter.GetBytes((short)(spi.SupportQuadMode ? 1 : 0)), 0, 2);
            }

            ms.Position = 0x1000;
            foreach (var info in optionTableResult.OptionInfos)
            {
                // Exactly optionSize bytes are written per chip in table order, so the image ends
                // at 0x1000 plus chip count times optionSize.
                ms.Write(info.Value.OptionBytes, 0, optionSize);
            }
            return ms.ToArray();
        }

        /// <summary>
        /// Reads back 255 bytes of the option file and builds the chip from the 32-bit value at
        /// offset 0x10, where GenerateOptionTableData places the first entry's two 16-bit chip IDs.
        /// A failed or empty read returns the NotIdentified body.
        /// </summary>
        internal Otp GetChipIdFromWriter()
        {
            var otp = OtpManager.GetBody(OtpId.NotIdentified);
            if (!UploadOptionFile(0xFF, out var readData) || readData.Length == 0)
            {
                return otp;
            }
            otp = OtpUtils.CombineOtpId(BitConverter.GetBytes(BitConverter.ToUInt32(readData, 0x10)));
            return otp;
        }
    }
}
