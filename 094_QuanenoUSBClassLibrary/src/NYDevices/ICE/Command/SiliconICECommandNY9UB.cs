/*
 * Drives an NY9U-type chip over the USB kernel's bulk endpoints: breakpoints, register and address
 * reads, firmware and FPGA images, and an FPGA busy check. Every command is a short byte packet
 * written with DeviceWrite_BULK, optionally followed by a DeviceRead_BULK of a fixed or computed
 * length. ConvertToICData splits each flat 10-bit word (low byte, then 2 high bits) into two 6-bit
 * transfer bytes, and ConvertToBinData reverses this. Verify runs ConvertToBinData on read-back
 * data and compares it with what was written. The firmware and FPGA downloads use the inherited
 * Write and Read, then reset the device.
 */
using System.Linq;
using System.Threading;
using Quaneno.Core;
using Quaneno.USBClassLibrary.USBClassBase;

namespace Quaneno.USBClassLibrary.NYDevices.ICE.Command
{
    internal class SiliconICECommandNY9UB : abstractSiliconICECommand_NY459
    {
        /// <summary>
        /// UploadFpga reads the FPGA image in slices of at most this many bytes. The write limit
        /// only bounds the inner loop of ConvertToICData.
        /// </summary>
        private const int MAX_READ_PACKAGE_SIZE = 512;
        private const int MAX_WRITE_PACKAGE_SIZE = 512;

        public SiliconICECommandNY9UB(USBKernel kernel) : base(kernel, SiliconICECommandCode.CHIP_ID_NY9U)
        {
        }


        public override bool ReadRegister(out int[] regs, out int pc)
        {
            return ReadRegister(SiliconICECommandCode.REG_NY9U, out regs, out pc);
        }

        public override bool Verify(byte[] write, byte[] receive)
        {
            // Even indexes hold a full low byte and are compared exactly; odd indexes carry only 2
            // meaningful bits, so only bits 0 and 1 are compared.
            byte[] readData = ConvertToBinData(receive);
            return !(write.Where((t, index) => index % 2 == 0 ? t != readData[index] : (t & 0x03) != readData[index]).Any());
        }


        public override bool AddBreakPoint(int address)
        {
            // The packet is the ENABLED_BREAK_POINT code, a 0xFF filler and a 24-bit little-endian
            // address. For example, 0x012345 is sent as 06 FF 45 23 01. RemoveBreakPoint uses the
            // same layout with code 0x07.
            byte[] data = new byte[] {0x06, 0xFF, (byte) (address & 0xFF), (byte) ((address >> 8) & 0xFF),
                (byte) ((address >> 16) & 0xFF)};
            return kernel.DeviceWrite_BULK(data, 5000);
        }


        public override bool RemoveBreakPoint(int address)
        {
            byte[] data = new byte[] {0x07, 0xFF, (byte) (address & 0xFF), (byte) ((address >> 8) & 0xFF),
                (byte) ((address >> 16) & 0xFF)};
            return kernel.DeviceWrite_BULK(data, 5000);
        }

        public override byte[] ConvertToBinData(byte[] receive)
        {
            byte[] data = new byte[receive.Length];
            int index_FF = 0;
            for (int i = 0; i < data.Length; i++)
            {
                // Each pair of received bytes gives 4 bits from the first byte and 6 bits from the
                // second, making one 10-bit word. For example, 0x0A, 0x15 becomes 0x295, which is
                // stored as 0x95 then 0x02. The output has the same length as the input.
                int high = ((receive[index_FF] & 0x0F) << 6) | (receive[index_FF + 1] & 0x3f);
                data[i++] = (byte) (high & 0xFF);
                data[i] = (byte) ((high >> 8) & 0x3);
                index_FF += 2;
            }
            return data;
        }

        public override byte[] ConvertToICData(byte[] data)
        {
            int length = data.Length / 2;
            int i = 0;
            int lengthLeft = length;
            int j = 0;
            int l = 0;
            byte[] result = new byte[length * 2];
            while (i < length)
            {
                // Chunking by MAX_WRITE_PACKAGE_SIZE only splits the loop; the words are converted
                // back to back into one array. An odd trailing input byte is dropped because
                // length is data.Length / 2.
                int size = lengthLeft > MAX_WRITE_PACKAGE_SIZE ? MAX_WRITE_PACKAGE_SIZE : lengthLeft;
                for (int k = 0; k < size; k++)
                {
                    int value = (data[j++] & 0xFF);
                    value |= ((data[j++] & 0x03) << 8);
                    // The top 4 of the 10 bits go first, then the low 6. For example, 0x95, 0x02
                    // (value 0x295) becomes 0x0A, 0x15, the inverse of ConvertToBinData.
                    result[l++] = (byte) ((value & 0x3C0) >> 6);
                    result[l++] = (byte) (value & 0x3f);
                }
                i += size;
                lengthLeft -= size;
            }
            return result;
        }

        public override bool DownloadFirmware(byte[] firmware, IProgressHandler handle)
        {
            if (firmware == null || firmware.Length == 0)
            {
                return false;
            }

            // The steps run in a fixed order and stop at the first failure: write the image, read
            // it back, compare every byte, then ChangeFirmware, then ResetDevice.
            if (Write(SiliconICECommandCode.DEVICE_ID, firmware, null, CancellationToken.None)
                && Read(SiliconICECommandCode.DEVICE_ID, out byte[] read, null, CancellationToken.None))
            {
                return !firmware.Where((t, idx) => t != read[idx]).Any()
                       && ChangeFirmware() && kernel.ResetDevice();
            }

            return false;
        }

        public override bool DownloadFpga(byte[] fpga, IProgressHandler handle)
        {
            if (fpga == null || fpga.Length == 0)
            {
                return false;
            }

            if (Write(SiliconICECommandCode.ICE3_FPGA_UPDATE_ID, fpga, handle, CancellationToken.None)
                && Read(SiliconICECommandCode.ICE3_FPGA_UPDATE_ID, out byte[] read, handle, CancellationToken.None))
            {
                return !fpga.Where((t, i) => t != read[i]).Any() && kernel.ResetDevice();
            }

            return false;
        }

        public override bool UploadFpga(int readSize, out byte[] fpga)
        {
            // The READ code 0x09 is followed by ICE3_UPLOAD_FPGA and the requested size as 3
            // little-endian bytes. A 5-byte reply must arrive before the data packets.
            byte[] data =
                {
                    0x09, SiliconICECommandCode.ICE3_UPLOAD_FPGA, (byte) (readSize & 0xff),
                    (byte) ((readSize & 0xff00) >> 8),
                    (byte) ((readSize & 0xff0000) >> 16)
                };
            if (kernel.DeviceWrite_BULK(data, 5000)
                && kernel.DeviceRead_BULK(0x05, out byte[] bufSize))
            {
                // This is a ceiling division. For example, readSize 1300 gives 3 packets of 512,
                // 512 and 276 bytes. If a read fails, the loop stops and false is returned with
                // fpga partly filled.
                int packCount = readSize / MAX_READ_PACKAGE_SIZE
                                + ((readSize % MAX_READ_PACKAGE_SIZE) > 0 ? 1 : 0);
                bool isSuccess = true;
                fpga = new byte[readSize];
                for (int i = 0; i < packCount && isSuccess; i++)
                {
                    int index = MAX_READ_PACKAGE_SIZE * i;
                    int size = (readSize - index) >= MAX_READ_PACKAGE_SIZE
                        ? MAX_READ_PACKAGE_SIZE
                        : (readSize - index);
                    isSuccess = kernel.DeviceRead_BULK((uint) size, out byte[] bufData);
                    if (isSuccess)
                    {
                        for (int j = 0; j < size; j++)
                        {
                            fpga[index + j] = bufData[j];
                        }
                    }
                }

                return isSuccess;
            }

            fpga = null;
            return false;
        }


        public bool CheckFpgaBusy()
        {
            // The CHECK_FPGA_BUSY code is padded with 0xFF to five bytes. The method returns true
            // only when the single reply byte equals 0x11.
            byte[] data =
            {
                0x20, 0xff, 0xff, 0xff, 0xff
            };
            if (kernel.DeviceWrite_BULK(data, 5000)
                && kernel.DeviceRead_BULK(0x1, out byte[] bufData)
                && bufData[0] == 0x11)
            {
                return true;
            }

            return false;
        }

        protected override int GetADR(int[] Reg)
        {
            // The low nibbles of registers 28 to 31 are joined least significant first. For
            // example, values 3, 2, 1, 0 give 0x0123.
            return (Reg[28] & 0x0f) + ((Reg[29] & 0x0f) << 4) +
                   ((Reg[30] & 0x0f) << 8) + ((Reg[31] & 0x0f) << 12);
        }
    }
}
