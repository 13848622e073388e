using System.Linq;
using Quaneno.USBClassLibrary.USBClassBase;

namespace Quaneno.USBClassLibrary.NYDevices.ICE.Command
{
    /// <summary>
    /// Command set for the VALRATRA chip, whose code words are 12 bits wide and travel as pairs of 6-bit
    /// bytes.
    /// </summary>
    internal class SiliconICECommand_VALRATRA : SiliconICECommand
    {
        public SiliconICECommand_VALRATRA(USBKernel kernel) : base(kernel, SiliconICECommandCode.CHIP_ID_VALRATRA)
        {
        }

        /// <summary>
        /// Unlike the NY4/5/9 base, this sends a fifth 0xFF byte after the 24-bit address.
        /// </summary>
        public override int ReturnOPCode(int address)
        {
            byte[] bData =
            {
                0x0E, (byte) (address & 0xff), (byte) ((address >> 8) & 0xff), (byte) ((address >> 16) & 0xff), 0xff
            };
            if (kernel.DeviceWrite_BULK(bData, 5000)
                && kernel.DeviceRead_BULK(3, out byte[] bRead)
               )
            {
                // Byte 0 of the reply is ignored. The 12-bit opcode comes from the low 6 bits of
                // bytes 1 and 2; for example, 0x2A, 0x15 gives 0xA95. A failed write or read
                // returns -1.
                return (((bRead[1] & 0x3F) << 6) & 0xFC0) | (bRead[2] & 0x3F);
            }
            return -1;
        }


        public override bool ReadRegister(out int[] regs, out int ADR)
        {
            return ReadRegister(SiliconICECommandCode.REG_VALRATRA, out regs, out ADR);
        }


        public override bool StepOver(int adderss)
        {
            byte[] data =
                {0x0E, (byte) (adderss & 0xff), (byte) ((adderss >> 8) & 0xff), (byte) ((adderss >> 16) & 0xff), 0xFF};
            // This sends the same packet as ReturnOPCode and returns true only when the returned
            // opcode equals 0xF80.
            if (kernel.DeviceWrite_BULK(data, 5000)
                && kernel.DeviceRead_BULK(0x03, out byte[] bRead)
                && ((((bRead[1] & 0x3F) << 6) & 0xFC0) | (bRead[2] & 0x3F)) == 0xF80)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public override bool Verify(byte[] write, byte[] receive)
        {
            byte[] readData = ConvertToBinData(receive);
            // Every byte is compared exactly, including the extra bits that ConvertToBinData
            // restores from the scale bytes.
            return !write.Where((t, index) => t != readData[index]).Any();
        }

        public override byte[] ConvertToBinData(byte[] receive)
        {
            // Every received byte is first masked to 6 bits. The bytes are then split per whole
            // 34-byte frame into 32 data bytes and 2 scale bytes.
            byte[] data_FF = new byte[receive.Length];
            for (int i = 0; i < receive.Length; i++)
            {
                data_FF[i] = (byte) (receive[i] & 0x3f);
            }

            byte[] array_5C = new byte[receive.Length / 34 * 2];
            byte[] data_3C = new byte[receive.Length - array_5C.Length];
            int index_data_3C = 0;
            int array_5C_index = 0;
            int data_FF_index = 0;
            for (int i = 0; i < receive.Length / 34; i++)
            {
                for (int j = 0; j < 32; j++)
                {
                    data_3C[index_data_3C++] = data_FF[data_FF_index++];
                }

                array_5C[array_5C_index++] = data_FF[data_FF_index++];
                array_5C[array_5C_index++] = data_FF[data_FF_index++];
            }

            index_data_3C = 0;
            array_5C_index = 0;

            int byteIndex = 0;

            var data_FE = new byte[data_3C.Length];
            for (int i = 0; i < data_3C.Length / 16; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    int high = ((data_3C[index_data_3C++] & 0x3f) << 6) | (data_3C[index_data_3C++] & 0x3f);
                    int low = ((data_3C[index_data_3C++] & 0x3f) << 6) | (data_3C[index_data_3C++] & 0x3f);
                    data_FE[byteIndex++] = (byte) (high & 0xff);
                    // Each 16 data bytes form four 12-bit high/low word pairs that share one scale
                    // byte. Scale bits 0 to 2 go to bits 4 to 6 of the high word's second byte,
                    // and bits 3 to 5 go to the low word's second byte. For example, 0x1A adds
                    // 0x20 and 0x30 respectively.
                    data_FE[byteIndex++] = (byte) (((high & 0xf00) >> 8) | (((array_5C[array_5C_index] << 4) & 0x70)));
                    data_FE[byteIndex++] = (byte) (low & 0xff);
                    data_FE[byteIndex++] = (byte) (((low & 0xf00) >> 8) | (((array_5C[array_5C_index] << 1) & 0x70)));
                }

                array_5C_index++;
            }

            return data_FE;
        }


        public override byte[] ConvertToICData(byte[] data)
        {
            int length = data.Length;
            // The data is rounded up to a multiple of 32, and the added bytes are filled with
            // 0xFF.
            if (data.Length % 32 > 0)
            {
                length += 32 - (data.Length % 32);
            }

            byte[] dataFill = new byte[length];
            System.Array.Copy(data, 0, dataFill, 0, data.Length);
            for (int i = data.Length; i < length; i++)
            {
                dataFill[i] = 0xFF;
            }

            // One scale byte is produced per 16 padded bytes, so the result holds 34 bytes for
            // every 32 input bytes. For example, 40 input bytes become 64 padded bytes and 68
            // output bytes.
            byte[] scale = GetScaleData(dataFill);

            byte[] result = new byte[length + scale.Length];

            int scaleIndex = 0;
            int dataFillIndex = 0;
            int resultIndex = 0;
            // Each 32-byte block becomes its 2 scale bytes followed by 16 words. Each word is a
            // low byte plus 4 high bits, split into top 6 and low 6 bits.
            for (int i = 0; i < dataFill.Length / 32; i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    result[resultIndex++] = scale[scaleIndex++];
                }

                for (int j = 0; j < 16; j++)
                {
                    int highValue = dataFill[dataFillIndex++] & 0xff;
                    highValue |= ((dataFill[dataFillIndex++] & 0x0f) << 8);
                    result[resultIndex++] = (byte) ((highValue & 0xfc0) >> 6);
                    result[resultIndex++] = (byte) (highValue & 0x3f);
                }
            }

            int mod = dataFill.Length % 32;
            if (mod >= 4)
            {
                if (mod < 20)
                {
                    result[resultIndex++] = scale[scaleIndex++];
                    result[resultIndex++] = 0x3F;
                }
                else
                {
                    result[resultIndex++] = scale[scaleIndex++];
                    result[resultIndex++] = scale[scaleIndex++];
                }

                for (int i = 0; i < mod / 2; i++)
                {
                    int high = dataFill[dataFillIndex++] & 0xff;
                    high |= ((dataFill[dataFillIndex++] & 0x0f) << 8);
                    result[resultIndex++] = (byte) ((high & 0xfc0) >> 6);
                    result[resultIndex++] = (byte) (high & 0x3f);
                }
            }


            return result;
        }


        /// <summary>
        /// This is the inverse of the ConvertToBinData placement: bits 4 to 6 of byte 1 become bits
        /// 0 to 2, and bits 4 to 6 of byte 3 become bits 3 to 5. For example, 0x25 and 0x3C give
        /// 0x1A.
        /// </summary>
        private byte[] GetScaleData(byte[] data)
        {
            int scaleLength = data.Length / 16;
            byte[] result = new byte[scaleLength];
            for (int i = 0; i < scaleLength; i++)
            {
                int byteIndex = i * 16;
                int high = (data[byteIndex + 1] & 0x70) >> 4;
                high &= 0x07;
                high |= (data[byteIndex + 3] & 0x70) >> 1;
                result[i] = (byte) (high & 0x3f);
            }

            return result;
        }


        protected override int GetADR(int[] Reg)
        {
            // The low nibbles of registers 55 to 59 plus 2 bits of register 60 give a 22-bit
            // address.
            return (Reg[55] & 0x0f) + ((Reg[56] & 0x0f) << 4) + ((Reg[57] & 0x0f) << 8) + ((Reg[58] & 0x0f) << 12) +
                   ((Reg[59] & 0x0f) << 16) + ((Reg[60] & 0x03) << 20);
        }
    }
}
