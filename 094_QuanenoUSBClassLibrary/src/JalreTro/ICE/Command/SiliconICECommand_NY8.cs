/*
 * Specializes the emulator commands for one chip, bound to chip ID 0x81. Breakpoint addresses are
 * shifted by 0x2000, registers are read with code 0x82 as whole bytes, and the program address
 * comes from two fixed slots of that dump. Program images travel in byte-swapped pairs:
 * ConvertToICData pads with 0xFF to a multiple of 32 and swaps, ConvertToBinData swaps back, and
 * Verify compares odd bytes under a 6-bit mask. Firmware and FPGA images are written, read back
 * and compared before the board is reset through the kernel.
 */
using System;
using System.Linq;
using System.Threading;
using Quaneno.Core;
using Quaneno.USBClassLibrary.USBClassBase;

namespace Quaneno.USBClassLibrary.NYDevices.ICE.Command
{
    internal class SiliconICECommand_NY8 : SiliconICECommand
    {
        /// <summary>
        /// Same value as the base's private constant, which is not visible here. UploadFpga uses
        /// this one for its 512-byte chunks.
        /// </summary>
        private const int MAX_READ_PACKAGE_SIZE = 512;
        /// <summary>
        /// 0x81 becomes the chip ID used by the base's parameterless Read, Write and Reset.
        /// </summary>
        public SiliconICECommand_NY8(USBKernel kernel) : base(kernel, 0x81)
        {
        }

        public override bool AddBreakPoint(int address)
        {
            address += 0x2000; //我們的KE的Address都是從0x2000開始，IP OK所以增加這個數
            byte[] write = { 0x06, 0xFF, (byte)(address & 0xFF), (byte)((address >> 8) & 0xFF), (byte)((address >> 16) & 0xFF) };
            byte[] receive;
            // After the breakpoint is acknowledged, a follow-up command 0x1D with 0x80 is sent.
            // The method's result is the outcome of that write.
            if (kernel.DeviceWrite_BULK(write, 5000) && kernel.DeviceRead_BULK(0x01, out receive))
            {
                write[0] = 0x1D;
                write[1] = 0x80;
                write[2] = 0xFF;
                write[3] = 0xFF;
                write[4] = 0xFF;
                return kernel.DeviceWrite_BULK(write, 5000);
            }

            return false;
        }

        public override bool RemoveBreakPoint(int address)
        {
            // Applies the same 0x2000 shift as AddBreakPoint, so removal hits the device address
            // that was set.
            address += 0x2000;
            return base.RemoveBreakPoint(address);
        }

        public override int ReturnOPCode(int address)
        {
            byte[] write = { 0x0E, (byte)(address & 0xFF), (byte)((address >> 8) & 0xFF), (byte)((address >> 16) & 0xFF), 0xFF };
            byte[] receive;
            if (kernel.DeviceWrite_BULK(write, 5000) && kernel.DeviceRead_BULK(0x03, out receive))
            {
                // Builds a 12-bit value from the low 6 bits of reply bytes 1 and 2. For example,
                // 0x25 and 0x13 give 0x940 | 0x13 = 0x953. -1 means the exchange failed.
                return ((receive[1] & 0x3F) << 6 & 0xFC0) | (receive[2] & 0x3F);
            }
            return -1;
        }

        public override bool ReadRegister(out int[] regs, out int PC)
        {
            // Uses register code 0x82 rather than the chip ID.
            byte[] write = { 0x03, 0x82, 0xFF, 0xFF, 0xFF };
            byte[] receive;
            if (kernel.DeviceWrite_BULK(write, 5000) && kernel.DeviceRead_BULK(0x05, out receive))
            {
                // The length bytes are not masked here, unlike the base register read.
                int cLength = (receive[2] & 0xFF) |
                                (receive[3] << 8) |
                                (receive[4] << 16);
                int count = (cLength / 64) + ((cLength % 64) > 0 ? 1 : 0);
                regs = new int[cLength];
                for (int i = 0; i < count; i++)
                {
                    int size = 64;
                    if (i >= (count - 1) && (cLength % 64 > 0))
                    {
                        size = (cLength % 64);
                    }
                    if (kernel.DeviceRead_BULK((uint)size, out receive))
                    {
                        var idx = i * 64;
                        for (var j = 0; j < size; j++)
                        {
                            // Stores whole bytes, where the base's protected ReadRegister keeps
                            // only the low nibble.
                            regs[idx + j] = receive[j];
                        }
                    }
                }
                PC = GetADR(regs);
                return true;
            }
            
            PC = -1;
            regs = null;
            return false;
        }

        public override bool StepOver(int adderss)
        {
            // Step-over is not available for this chip. Calling it throws instead of returning
            // false.
            throw new NotSupportedException();
        }

        public override bool Verify(byte[] write, byte[] receive)
        {
            //先轉為ＫＥ的格式
            byte[] dataArray = ConvertToBinData(receive);

            // Even positions must match exactly. At odd positions only the low 6 bits of the
            // written byte count; for example, a written 0xC5 matches a read-back 0x05.
            return !write.Where((t, index) => (index%2 == 0 && t != dataArray[index]) ||
                                             (index%2 != 0 && (t & 0x3F) != dataArray[index])).Any();
        }

        public override byte[] ConvertToBinData(byte[] receive)
        {
            var data = new byte[receive.Length];
            var newIdx = 0;
            for (var i = 0; i < receive.Length; i++)
            {
                // The loop index advances twice per pass, swapping each pair. For example, A B C D
                // becomes B A D C, so receive needs an even length.
                data[i++] = (byte)(receive[newIdx + 1] & 0xFF);
                data[i] = (byte)(receive[newIdx] & 0xFF);
                newIdx += 2;
            }
            return data;
        }

        public override byte[] ConvertToICData(byte[] data)
        {
            var dataLen = data.Length;
            //需為32Bytes的倍數,KE IC會read 0x10(16) + 0x20(32) = 48, 或是16Bytes倍數
            int areaSize;
            // The padded size always ends up a multiple of 32. For example, 50 and 40 both become
            // 64, as do 48 and 64, while 0 stays 0.
            if (dataLen % 16 > 0 && dataLen % 32 > 16)
            {
                areaSize = dataLen + (16 - (dataLen % 16));
            }
            else if (dataLen % 16 == 0 && dataLen % 32 == 0)
            {
                areaSize = dataLen;
            }
            else
            {
                areaSize = dataLen + (32 - (dataLen % 32));
            }

            var buffer = new byte[areaSize];
            //先把資料複製到buffer
            for (var i = 0; i < dataLen; i++)
            {
                buffer[i] = data[i];
            }
            //再把Ｒesidue的buffer設為0xFF
            if (areaSize != dataLen)
            {
                for (var i = 0; i < (areaSize - dataLen); i++)
                {
                    // Padding bytes are 0xFF, so the chip sees them as filled with that value.
                    buffer[dataLen + i] = 0xFF;
                }
            }
            var idx = 0;
            var newIdx = 0;
            var newdata = new byte[areaSize];
            //32 Bytes為單位轉換Write data為KE IC的格式
            for (var i = 0; i < (areaSize / 32); i++)
            {
                for (var j = 0; j < 16; j++)
                {
                    newdata[newIdx++] = (byte)(buffer[idx + 1] & 0xFF);
                    newdata[newIdx++] = (byte)(buffer[idx] & 0xFF);
                    idx += 2;
                }
            }

            var residue = (areaSize % 32);

            if (residue >= 4)
            {
                if (residue < 20)
                {
                    newdata[newIdx++] = 0xFF;
                }
                for (var i = 0; i < (residue / 2); i++)
                {
                    newdata[newIdx++] = (byte)(buffer[idx + 1] & 0xFF);
                    newdata[newIdx++] = (byte)(buffer[idx] & 0xFF);
                    idx += 2;
                }
            }
            return newdata;
        }

        public override bool DownloadFirmware(byte[] firmware, IProgressHandler handle)
        {
            if (firmware == null || firmware.Length == 0)
            {
                return false;
            }

            // Unlike the base version, there is no bridge reset or 10 s wait. Switching firmware
            // and resetting are chained, so the reset runs only if the switch command was
            // accepted.
            if (Write(0x60, firmware, null, CancellationToken.None) && Read(0x60, out var data, null, CancellationToken.None))
            {
                if (firmware.Where((t, idx) => t != data[idx]).Any())
                {
                    return false;
                }

                return ChangeFirmware() && kernel.ResetDevice();
            }
            
            return false;
        }

        public override bool DownloadFpga(byte[] fpga, IProgressHandler handle)
        {
            if (fpga == null || fpga.Length == 0)
            {
                return false;
            }

            // The FPGA image goes to target 0x61, and handle sees write progress (10 to 100) and
            // then read progress.
            if (Write(0x61, fpga, handle, CancellationToken.None) && Read(0x61, out var data, handle, CancellationToken.None))
            {
                if (fpga.Where((t, i) => t != data[i]).Any())
                {
                    return false;
                }

                // A verified image is followed only by a device reset, with no switch command.
                return kernel.ResetDevice();
            }
            return false;
        }

        public override bool UploadFpga(int readSize, out byte[] fpga)
        {
            // The requested size goes little-endian into the command. The five-byte header reply
            // is read, but the chunk count comes from readSize, not from the header.
            byte[] write = { 0x09, 0xAE, (byte)(readSize & 0xFF),
                             (byte)((readSize & 0xFF00) >> 8), (byte)((readSize & 0xFF0000) >> 16) };
            if (kernel.DeviceWrite_BULK(write, 5000) && kernel.DeviceRead_BULK(0x05, out var receive))
            {
                var count = (readSize / MAX_READ_PACKAGE_SIZE) + (readSize % MAX_READ_PACKAGE_SIZE > 0 ? 1 : 0);
                var success = true;
                fpga = new byte[readSize];
                // Stops at the first failed chunk, leaving the rest of fpga zeroed, and returns
                // false.
                for (var i = 0; (i < count) && success; i++)
                {
                    var idx = MAX_READ_PACKAGE_SIZE * i;
                    var size = ((readSize - idx) >= MAX_READ_PACKAGE_SIZE)
                        ? MAX_READ_PACKAGE_SIZE : readSize - idx;
                    success = kernel.DeviceRead_BULK((uint)size, out receive);
                    if (success)
                    {
                        for (var j = 0; j < size; j++)
                        {
                            fpga[idx + j] = receive[j];
                        }
                    }
                }

                return success;
            }

            fpga = null;
            return false;
        }

        protected override int GetADR(int[] Reg)
        {
            // Combines slot 583 with the low 3 bits of slot 584 as the high byte, giving 11 bits.
            // For example, 0x34 and 0x0D give 0x500 + 0x34 = 0x534. Reg needs at least 585
            // entries.
            return Reg[583] + ((Reg[584] & 0x7) << 8);
        }
    }
}
