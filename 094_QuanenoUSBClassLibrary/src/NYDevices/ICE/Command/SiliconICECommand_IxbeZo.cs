/*
 * Drives an IxbeZo chip using the shared NY4/5/9 base for opcode and step commands. This class
 * supplies register selection, address extraction and the 10-bit word packing. ConvertToICData
 * turns each flat word (low byte, then 2 high bits) into two 6-bit transfer bytes, and
 * ConvertToBinData reverses this for Verify.
 */
using System.Linq;
using Quaneno.USBClassLibrary.USBClassBase;

namespace Quaneno.USBClassLibrary.NYDevices.ICE.Command
{
    /// <summary>
    /// IxbeZo has no extra-bit bytes: each 2-byte pair maps directly to a 10-bit word.
    /// </summary>
    internal class SiliconICECommand_IxbeZo : abstractSiliconICECommand_NY459
    {
        public SiliconICECommand_IxbeZo(USBKernel kernel) : base(kernel, SiliconICECommandCode.CHIP_ID_IXBEZO)
        {
        }


        public override bool ReadRegister(out int[] regs, out int ADR)
        {
            return ReadRegister(SiliconICECommandCode.REG_IXBEZO, out regs, out ADR);
        }

        public override bool Verify(byte[] write, byte[] receive)
        {
            byte[] readData = ConvertToBinData(receive);
            return !(write.Where((t, index) => t != readData[index]).Any());
        }

        public override byte[] ConvertToBinData(byte[] receive)
        {
            // The length is rounded down to a multiple of 32, so for example 70 received bytes
            // yield 64; any trailing bytes are ignored.
            int length = receive.Length / 32 * 32;
            byte[] data = new byte[length];
            for (int i = 0; i < length; i += 2)
            {
                int value = ((receive[i] & 0x0F) << 6) | (receive[i + 1] & 0x3f);
                data[i] = (byte) (value & 0xFF);
                data[i + 1] = (byte) ((value & 0x300) >> 8);
            }

            return data;
        }

        public override byte[] ConvertToICData(byte[] data)
        {
            long length = data.Length;
            // The output is rounded up to a multiple of 16. For example, 20 input bytes give 32,
            // and the 12 padding bytes stay zero.
            byte[] dataFill = new byte[length + ((length % 16) == 0 ? 0 : 16 - (length % 16))];
            for (int i = 0; i < data.Length; i += 2)
            {
                int value = (data[i] & 0xFF) | ((data[i + 1] & 0x03) << 8);
                dataFill[i] = (byte) ((value >> 6) & 0x3f);
                dataFill[i + 1] = (byte) (value & 0x3f);
            }

            return dataFill;
        }

        protected override int GetADR(int[] regs)
        {
            int value = 0;
            for (int index = 0; index < 6; index++)
            {
                // The low nibbles of registers 272 to 276 plus 2 bits of register 277 form a
                // 22-bit address, least significant nibble first.
                value |= (regs[272 + index] & (index == 5 ? 0x03 : 0x0f)) << index * 4;
            }

            return value;
        }
    }
}
