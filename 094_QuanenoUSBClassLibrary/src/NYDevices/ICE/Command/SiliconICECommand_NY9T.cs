/*
 * Drives an NY9T chip using the shared NY4/5/9 base and adds a sensor-count read. Code words are
 * sent as two 6-bit bytes per word. ConvertToBinData rebuilds 10-bit words (low byte plus 2 bits),
 * and Verify uses it to check only those bits. ReadSensorCount sends one command packet and reads
 * back a reply whose length depends on the key count.
 */
using System.Linq;
using Quaneno.USBClassLibrary.USBClassBase;

namespace Quaneno.USBClassLibrary.NYDevices.ICE.Command
{
    internal class SiliconICECommand_NY9T : abstractSiliconICECommand_NY459
    {
        /// <summary>
        /// This is sent as the third byte of the sensor-count command.
        /// </summary>
        private const int SensorAddress = 0x08;

        public SiliconICECommand_NY9T(USBKernel kernel) : base(kernel, SiliconICECommandCode.CHIP_ID_NY9T)
        {
        }


        public override bool ReadRegister(out int[] regs, out int ADR)
        {
            return ReadRegister(SiliconICECommandCode.REG_NY9T, out regs, out ADR);
        }

        public override bool Verify(byte[] write, byte[] receive)
        {
            byte[] readData = ConvertToBinData(receive);
            return !(write.Where((t, index) => index % 2 == 0 ? t != readData[index] : (t & 0x03) != (readData[index] & 0x03)).Any());
        }

        public override byte[] ConvertToBinData(byte[] receive)
        {
            byte[] data = new byte[receive.Length];
            for (int j = 0; j < data.Length; j += 2)
            {
                int value = ((receive[j] & 0x0F) << 6) | (receive[j + 1] & 0x3f);
                data[j] = (byte)(value & 0xFF);
                data[j + 1] = (byte)((value >> 8) & 0x3);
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
                // For example, 0x95, 0x02 becomes 0x0A, 0x15. ConvertToBinData takes 4 bits from
                // the first byte and 6 from the second, giving back 0x295.
                dataFill[j] = (byte)(((value[1] & 0xC0 ) >> 6) | (value[0] << 2));
            }
            return dataFill;
        }

        public bool ReadSensorCount(out byte[] data, byte keyNumber)
        {
            data = null;

            // The first byte has the same value as READ_NY9T_SENSOR_64BYTE. It is followed by the
            // NY9T register code, the sensor address, the key count and a 0xFF filler.
            byte[] sendData =
                {
                    0x23, SiliconICECommandCode.REG_NY9T, SensorAddress, keyNumber, 0xFF
                };
            // The reply holds 4 bytes per key, so 5 keys mean a 20-byte read. data stays null if
            // the write fails.
            uint length = (uint) (keyNumber * 4);
            if (kernel.DeviceWrite_BULK(sendData, 5000)
                && kernel.DeviceRead_BULK(length, out data))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        protected override int GetADR(int[] regs)
        {
            // The low nibbles of registers 40 to 43 give a 16-bit address.
            return (regs[40] & 0x0f) + ((regs[41] & 0x0f) << 4) +
                   ((regs[42] & 0x0f) << 8) + ((regs[43] & 0x0f) << 12);
        }
    }
}
