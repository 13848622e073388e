/*
 * Drives an NY5 chip using the shared NY4/5/9 base. Its transfer format groups data into 34-byte
 * frames: two "scale" bytes followed by 16 words, each sent as two 6-bit bytes. Each scale byte
 * carries 6 extra bits for one 16-byte block; they are spread 3 at a time into bits 2 to 4 of the
 * high bytes of the block's words. ConvertToICData builds these frames from flat data,
 * ConvertToBinData takes them apart again, and Verify compares the result byte for byte with what
 * was written.
 */
using System.Linq;
using Quaneno.USBClassLibrary.USBClassBase;

namespace Quaneno.USBClassLibrary.NYDevices.ICE.Command
{
    internal class SiliconICECommand_NY5 : abstractSiliconICECommand_NY459
    {
        public SiliconICECommand_NY5(USBKernel kernel) : base(kernel, SiliconICECommandCode.CHIP_ID_NY5)
        {
        }


        public override bool ReadRegister(out int[] regs, out int ADR)
        {
            return ReadRegister(SiliconICECommandCode.REG_NY5, out regs, out ADR);
        }

        public override bool Verify(byte[] write, byte[] receive)
        {
            byte[] readData = ConvertToBinData(receive);
            return !(write.Where((t, index) => t != readData[index]).Any());
        }

        public override byte[] ConvertToBinData(byte[] receive)
        {
            // Only whole 34-byte frames are read. For each frame, the 32 data bytes go into dataFF
            // and the 2 trailing scale bytes go into data5D.
            byte[] data5D = new byte[receive.Length / 34 * 2 + 1];
            byte[] dataFF = new byte[System.Math.Max(receive.Length - data5D.Length, receive.Length / 34 * 32)];
            int ffIndex = 0;
            int dataIndex = 0;
            int pos = 0;
            for (int i = 0; i < receive.Length / 34; i++)
            {
                for (int j = 0; j < 32; j++)
                {
                    dataFF[ffIndex++] = (byte) (receive[pos++] & 0x3F);
                }

                data5D[dataIndex++] = (byte) (receive[pos++] & 0x3F);
                data5D[dataIndex++] = (byte) (receive[pos++] & 0x3F);
            }

            byte[] dataFE = new byte[dataFF.Length];
            int byteIndex = 0;

            ffIndex = 0;
            dataIndex = 0;
            for (int i = 0; i < dataFF.Length / 16; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    // Each 16 dataFF bytes become four high/low word pairs that all use one data5D
                    // byte. Bits 0 to 2 of that byte go to bits 2 to 4 of the high word's second
                    // byte, and bits 3 to 5 go to the low word's second byte. For example, 0x1A
                    // adds 0x08 and 0x0C respectively.
                    int high = ((dataFF[ffIndex++] & 0x0F) << 6) | (dataFF[ffIndex++] & 0x3f);
                    int low = ((dataFF[ffIndex++] & 0x0F) << 6) | (dataFF[ffIndex++] & 0x3f);
                    dataFE[byteIndex++] = (byte) (high & 0xFF);
                    dataFE[byteIndex++] =
                        (byte) (((high & 0x300) >> 8) | ((data5D[dataIndex] << 2) & 0x1C));
                    dataFE[byteIndex++] = (byte) (low & 0xFF);
                    dataFE[byteIndex++] =
                        (byte) (((low & 0x300) >> 8) | ((data5D[dataIndex] >> 1) & 0x1C));
                }

                dataIndex++;
            }

            return dataFE;
        }

        public override byte[] ConvertToICData(byte[] data)
        {
            // Padding rounds up to the next multiple of 16 with zeros. A length that is already a
            // multiple of 16 still gets 16 more bytes, so 20 becomes 32 and 32 becomes 48.
            int length = data.Length + 16;
            if (data.Length % 16 > 0)
            {
                length = data.Length + (16 - (data.Length % 16));
            }

            byte[] dataFill = new byte[length];
            System.Buffer.BlockCopy(data, 0, dataFill, 0, data.Length);
            int scaleDataLength = dataFill.Length / 16;
            byte[] scaleData = new byte[scaleDataLength + 1];
            int dataFillIndex = 0;
            for (int i = 0; i < scaleDataLength; i++)
            {
                // This is the inverse of the unpacking: bits 2 to 4 of byte 1 become bits 0 to 2,
                // and bits 2 to 4 of byte 3 become bits 3 to 5, one scale byte per 16-byte block.
                byte dataFF = (byte) ((dataFill[dataFillIndex + 1] & 0x1C) >> 2);
                dataFF &= 0x07;
                dataFF |= (byte) ((dataFill[dataFillIndex + 3] & 0x1C) << 1);
                scaleData[i] = (byte) (dataFF & 0x3F);
                dataFillIndex += 16;
            }

            byte[] dataFF3 = new byte[dataFill.Length + scaleDataLength + 1];
            int scaleIndex = 0;
            int scaleCountHigh = dataFill.Length / 32;
            int scaleCountLow = dataFill.Length % 32;
            int byteIndex = 0;
            int index_dataFF3 = 0;
            // Each full 32 bytes of input becomes one 34-byte frame: the block pair's 2 scale
            // bytes, then 16 words as top 4 bits and low 6 bits.
            for (long i = 0; i < scaleCountHigh; i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    dataFF3[index_dataFF3++] = scaleData[scaleIndex++];
                }

                for (int j = 0; j < 16; j++)
                {
                    int high = dataFill[byteIndex++] & 0xFF;
                    high |= ((dataFill[byteIndex++] & 0x03) << 8);
                    dataFF3[index_dataFF3++] = (byte) ((high & 0x3C0) >> 6);
                    dataFF3[index_dataFF3++] = (byte) (high & 0x3f);
                }
            }


            // Because of the 16-byte padding, the remainder here is 0 or 16. A 16-byte tail gets
            // its own scale byte, a 0x00 filler and 8 words. For example, 40 input bytes give one
            // frame plus an 18-byte tail, 52 bytes in all.
            if (scaleCountLow >= 4)
            {
                if (scaleCountLow < 20)
                {
                    dataFF3[index_dataFF3++] = scaleData[scaleIndex];
                    dataFF3[index_dataFF3++] = 0x00;
                }
                else
                {
                    dataFF3[index_dataFF3++] = scaleData[scaleIndex++];
                    dataFF3[index_dataFF3++] = scaleData[scaleIndex];
                }

                for (int i = 0; i < scaleCountLow / 2; i++)
                {
                    int high = dataFill[byteIndex++] & 0xFF;
                    high |= (dataFill[byteIndex++] & 0x03) << 8;
                    dataFF3[index_dataFF3++] = (byte) ((high & 0x3C0) >> 6 & 0x3f);
                    dataFF3[index_dataFF3++] = (byte) (high & 0x3F);
                }
            }

            return dataFF3;
        }

        protected override int GetADR(int[] regs)
        {
            int value = 0;
            for (int index = 0; index < 6; index++)
            {
                // The low nibbles of registers 88 to 92 plus 2 bits of register 93 form a 22-bit
                // address.
                value |= (regs[88 + index] & (index == 5 ? 0x03 : 0x0F)) << index * 4;
            }

            return value;
        }
    }
}
