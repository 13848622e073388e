/*
 * Drives an NY4 chip using the shared NY4/5/9 base. Its code words are 12 bits wide: a low byte
 * plus a 4-bit high nibble, sent as two 6-bit bytes. ConvertToICData packs the words for transfer,
 * and ConvertToBinData unpacks read-back data so that Verify can compare it with the original.
 */
using System.Linq;
using Quaneno.USBClassLibrary.USBClassBase;

namespace Quaneno.USBClassLibrary.NYDevices.ICE.Command
{
    internal class SiliconICECommand_NY4 : abstractSiliconICECommand_NY459
    {
        public SiliconICECommand_NY4(USBKernel kernel) : base(kernel, SiliconICECommandCode.CHIP_ID_NY4)
        {
        }


        public override bool ReadRegister(out int[] regs, out int ADR)
        {
            return ReadRegister(SiliconICECommandCode.REG_NY4, out regs, out ADR);
        }

        public override bool Verify(byte[] write, byte[] receive)
        {
            byte[] readData = ConvertToBinData(receive);
            // Only the low nibble of each odd byte is meaningful, so only that nibble is compared.
            return !(write.Where((t, index) => index % 2 == 0 ? t != readData[index] : (t & 0x0f) != (readData[index] & 0x0f)).Any());
        }

        public override byte[] ConvertToBinData(byte[] receive)
        {
            byte[] data = new byte[receive.Length];
            for (int j = 0; j < data.Length; j += 2)
            {
                int value = ((receive[j] & 0x3F) << 6) | (receive[j + 1] & 0x3f);
                data[j] = (byte)(value & 0xFF);
                data[j + 1] = (byte)((value >> 8) & 0x0F);
            }
            return data;
        }

        public override byte[] ConvertToICData(byte[] data)
        {
            byte[] dataFill = new byte[data.Length];
            for (int j = 0; j < data.Length; j += 2)
            {
                byte[] value = new byte[2];
                value[1] = data[j];
                value[0] = (byte)(data[j + 1] & 0x0F);
                dataFill[j + 1] = (byte)(value[1] & 0x3f);
                // The first transfer byte holds the high nibble shifted left 2 bits, plus the top
                // 2 bits of the low byte. For example, 0xAB, 0x0C becomes 0x32, 0x2B, and
                // ConvertToBinData rebuilds 0xCAB from that.
                dataFill[j] = (byte)(((value[1] & 0xC0 ) >> 6) | (value[0] << 2));
            }
            return dataFill;
        }

        protected override int GetADR(int[] regs)
        {
            // The low nibbles of registers 37 to 41 give a 20-bit address.
            return (regs[37] & 0x0f) + ((regs[38] & 0x0f) << 4) +
                   ((regs[39] & 0x0f) << 8) + ((regs[40] & 0x0f) << 12) +
                   ((regs[41] & 0x0f) << 16);
        }
    }
}
