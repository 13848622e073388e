/*
 * Provides the opcode and step-over commands shared by the NY4, NY5, NY6, NY9T, NY9U and IxbeZo
 * classes. Each command writes a 4-byte GET_OPCODE packet carrying a 24-bit little-endian address,
 * then reads a 3-byte reply. The subclasses supply register reads, address extraction and the data
 * conversions.
 */
using Quaneno.USBClassLibrary.USBClassBase;

namespace Quaneno.USBClassLibrary.NYDevices.ICE.Command
{
    internal abstract class abstractSiliconICECommand_NY459 : SiliconICECommand
    {
        protected abstractSiliconICECommand_NY459(USBKernel kernel, int chipID) : base(kernel, chipID)
        {
        }


        public override int ReturnOPCode(int address)
        {
            // For example, address 0x012345 is sent as 0E 45 23 01. The opcode returned is the low
            // 6 bits of reply bytes 1 and 2 joined into 12 bits, or -1 if the transfer fails.
            byte[] data = new byte[] {0x0E, (byte) (address & 0xFF), (byte) ((address >> 8) & 0xFF),
                (byte) ((address >> 16) & 0xFF)};
            if (kernel.DeviceWrite_BULK(data, 5000)
                && kernel.DeviceRead_BULK(0x03, out byte[] bRead)
               )
            {
               return (((bRead[1] & 0x3F) << 6) & 0xFC0) | (bRead[2] & 0x3F);
            }
            return -1;
        }


        public override bool StepOver(int address)
        {
            byte[] data = new byte[] {0x0E, (byte) (address & 0xFF), (byte) ((address >> 8) & 0xFF),
                (byte) ((address >> 16) & 0xFF)};
            // The mask 0x03F0 keeps only bits 4 to 9 of the combined value. Those bits come from
            // reply bytes 1 and 2, so byte 0, shifted up by 12, has no effect on the result.
            if (kernel.DeviceWrite_BULK(data, 5000)
                && kernel.DeviceRead_BULK(0x03, out byte[] bRead)
                && (((bRead[2] + (bRead[1] << 6) + (bRead[0] << 12)) & 0x03F0) == 0x0350)
               )
            {
                return true;
            }
            else
                return false;
        }


        public bool StepOut()
        {
            byte[] data = new byte[4];
            return false;
        }
    }
}
