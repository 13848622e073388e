/*
 * Builds USB bulk packets to erase, write and read the SPI flash, flash and NVR areas, switch
 * device IO, and send clock trim data. Each packet is written with a 5000 timeout value and
 * followed by a bulk read of ReadDataCount bytes. A reply passes when its first two bytes satisfy
 * VerifyCommand and its third byte is zero.
 */
namespace Quaneno.USBClassLibrary.Devices.Andes.OTP
{
    using System;
    using System.Collections.Generic;
    using Quaneno.Core;

    internal class NXEFCommand : NXPOTPCommand
    {
        /// <summary>
        /// Overridden base command codes; the static codes below belong only to this class and are
        /// passed to the shared helpers.
        /// </summary>
        internal override byte[] PowerOnCmd { get; } = { 0x90, 0x6F };
        internal override byte[] PowerOffCmd { get; } = { 0x91, 0x6E };
        internal override byte[] QEModeSpiFlashDataCmd { get; } = { 0x96, 0x69 };
        internal override byte[] VddSettingCmd { get; } = { 0x9E, 0x61 };
        internal override byte[] ReadStatusCmd { get; } = { 0x9F, 0x60 };

        internal static byte[] EFDeviceIOCmd { get; } = { 0x92, 0x6D };
        internal static byte[] EFSpiFlashEraseCmd { get; } = { 0x93, 0x6C };
        internal static byte[] EFSpiFlashWriteCmd { get; } = { 0x94, 0x6B };
        internal static byte[] EFSpiFlashReadCmd { get; } = { 0x95, 0x6A };
        internal static byte[] EFFlashEraseCmd { get; } = { 0x97, 0x68 };
        internal static byte[] EFFlashWriteCmd { get; } = { 0x98, 0x67 };
        internal static byte[] EFFlashReadCmd { get; } = { 0x99, 0x66 };
        internal static byte[] EFTrimClockCmd { get; } = { 0x9A, 0x65 };
        internal static byte[] EFNvrEraseCmd { get; } = { 0x9B, 0x64 };
        internal static byte[] EFNvrWriteCmd { get; } = { 0x9C, 0x63 };
        internal static byte[] EFNvrReadCmd { get; } = { 0x9D, 0x62 };

        internal NXEFCommand(IUsbKernal kernel) : base(kernel)
        {
        }

        /// <summary>
        /// Sends dataBytes in MaxPacketSize chunks. Each chunk carries the command bytes, the
        /// chunk's offset as four BitConverter bytes in platform byte order, then the data. Sending
        /// stops after the first chunk whose write, read or reply check fails. Progress is reported
        /// after each attempted chunk, and a null handler is skipped.
        /// </summary>
        internal bool EFWritedData(byte[] command, byte[] dataBytes, IProgressHandler handle)
        {
            var total = dataBytes.Length;
            // Ceiling division: with a MaxPacketSize of 256, 1000 bytes give 3 + 1 = 4 packets,
            // the last holding 232 bytes at offset 768. Empty data gives zero packets, so the
            // method returns true without sending.
            var packetCount = total / MaxPacketSize + (total % MaxPacketSize > 0 ? 1 : 0);
            var sent = 0;
            var ok = true;
            while (sent < packetCount & ok)
            {
                // sent is incremented before the chunk goes out, so a failed last chunk still
                // makes sent equal packetCount, and only ok marks the failure.
                var offset = MaxPacketSize * sent++;
                var size = total - offset > MaxPacketSize ? MaxPacketSize : total - offset;
                var address = BitConverter.GetBytes(offset);
                var data = new byte[size];
                Array.Copy(dataBytes, offset, data, 0, size);

                var packet = new List<byte>();
                packet.AddRange(command);
                packet.AddRange(address);
                packet.AddRange(data);

                var response = new byte[0];
                if (UsbKernal.DeviceWrite_BULK(packet.ToArray(), 5000) &&
                    UsbKernal.DeviceRead_BULK(ReadDataCount, out response, -1, true, null))
                {
                    var echo = new byte[] { response[0], response[1] };
                    if (!absCommonOTPCommand.VerifyCommand(command, echo) || response[2] != 0)
                    {
                        ok = false;
                    }
                }
                else
                {
                    ok = false;
                }
                // Integer percentage: with 4 packets the handler sees 25, 50, 75 and 100.
                handle?.ProgressChange(sent * 100 / packetCount);
            }
            return sent == packetCount & ok;
        }

        internal bool EFDeviceIO(bool enable)
        {
            // Enable sends one mode byte and disable another. VerifyCommand receives the whole
            // command list and the whole response here.
            var mode = (byte)(enable ? 0x55 : 0xAA);
            var command = new List<byte>(EFDeviceIOCmd) { mode };
            byte[] response;
            return UsbKernal.DeviceWrite_BULK(command.ToArray(), 5000) &&
                   UsbKernal.DeviceRead_BULK(ReadDataCount, out response, -1, true, null) &&
                   absCommonOTPCommand.VerifyCommand(command, response) && response[2] == 0;
        }

        /// <summary>
        /// Sends one packet per block, each holding the command bytes and the block address as four
        /// BitConverter bytes. Example: dataLength 1300 with blockSize 512 gives 3 blocks at
        /// addresses 0, 512 and 1024. Returns false at the first unacknowledged block; a dataLength
        /// of zero sends nothing and returns true.
        /// </summary>
        private bool Erase(byte[] command, int dataLength, int blockSize)
        {
            var blockCount = dataLength / blockSize + (dataLength % blockSize > 0 ? 1 : 0);
            var address = 0;
            for (int i = 0; i < blockCount; i++)
            {
                var packet = new List<byte>(command);
                packet.AddRange(BitConverter.GetBytes(address));
                byte[] response;
                var erased = false;
                if (UsbKernal.DeviceWrite_BULK(packet.ToArray(), 5000) &&
                    UsbKernal.DeviceRead_BULK(ReadDataCount, out response, -1, true, null) &&
                    absCommonOTPCommand.VerifyCommand(command, new byte[] { response[0], response[1] }) &&
                    response[2] == 0)
                {
                    erased = true;
                }
                address += blockSize;
                if (!erased)
                {
                    return false;
                }
            }
            return true;
        }

        internal bool EFSpiFlashErase(int dataLength)
        {
            // SPI flash uses the inherited BLOCK_SIZE, while flash and NVR use 512-byte blocks.
            return Erase(EFSpiFlashEraseCmd, dataLength, BLOCK_SIZE);
        }

        internal bool EFSpiFlashWrite(byte[] spiFlashData, IProgressHandler handle)
        {
            return EFWritedData(EFSpiFlashWriteCmd, spiFlashData, handle);
        }

        internal bool EFSpiFlashRead(int dataLength, out byte[] uploadData)
        {
            return UploadData(EFSpiFlashReadCmd, dataLength, out uploadData, 0);
        }

        internal bool EFFlashErase(int dataLength)
        {
            return Erase(EFFlashEraseCmd, dataLength, 512);
        }

        internal bool EFFlashWrite(byte[] flashData, IProgressHandler handle)
        {
            return EFWritedData(EFFlashWriteCmd, flashData, handle);
        }

        internal bool EFFlashRead(int dataLength, out byte[] uploadData)
        {
            return UploadData(EFFlashReadCmd, dataLength, out uploadData, 0);
        }

        internal bool EFTrimClock(List<byte> trimInfo)
        {
            // Trim data follows the command bytes unchanged, and only the fixed command code is
            // checked against the reply echo.
            var command = new List<byte>(EFTrimClockCmd);
            command.AddRange(trimInfo);
            byte[] response;
            return UsbKernal.DeviceWrite_BULK(command.ToArray(), 5000) &&
                   UsbKernal.DeviceRead_BULK(ReadDataCount, out response, -1, true, null) &&
                   absCommonOTPCommand.VerifyCommand(EFTrimClockCmd, new byte[] { response[0], response[1] }) &&
                   response[2] == 0;
        }

        internal bool EFNvrErase(int dataLength)
        {
            return Erase(EFNvrEraseCmd, dataLength, 512);
        }

        internal bool EFNvrWrite(byte[] flashData)
        {
            return EFWritedData(EFNvrWriteCmd, flashData, new NullProgressHandler());
        }

        internal bool EFNvrRead(int dataLength, out byte[] uploadData)
        {
            return UploadData(EFNvrReadCmd, dataLength, out uploadData, 0);
        }
    }
}
