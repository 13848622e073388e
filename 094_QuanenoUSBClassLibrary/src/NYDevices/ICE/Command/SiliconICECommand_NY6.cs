/*
 * Drives an NY6 chip using the shared NY4/5/9 base. Like NY5, the chip's transfer format uses
 * 34-byte frames of two scale bytes plus 16 words sent as 6-bit pairs, with each scale byte adding
 * 6 extra bits to one 16-byte block. This class's conversions differ in padding: ConvertToICData
 * fills with 0xFF up to a multiple of 32, and ConvertToBinData returns a buffer rounded up to 64
 * bytes. Verify compares even bytes exactly and only the low 2 bits of odd bytes, so the extra
 * scale bits are not checked.
 */
using System.Linq;
using Quaneno.USBClassLibrary.USBClassBase;

namespace Quaneno.USBClassLibrary.NYDevices.ICE.Command
{
    internal class SiliconICECommand_NY6 : abstractSiliconICECommand_NY459
    {
        public SiliconICECommand_NY6(USBKernel kernel) : base(kernel, SiliconICECommandCode.CHIP_ID_NY6)
        {
        }


        public override bool ReadRegister(out int[] regs, out int ADR)
        {
            return ReadRegister(SiliconICECommandCode.REG_NY6, out regs, out ADR);
        }

        public override bool Verify(byte[] write, byte[] receive)
        {
            byte[] readData = ConvertToBinData(receive);
            return !(write.Where((t, index) => index % 2 == 0 ? t != readData[index] : (t & 0x03) != (readData[index] & 0x03)).Any());
        }

        public override byte[] ConvertToBinData(byte[] receive)
        {
            int length = receive.Length;
            byte[] dataFFF = new byte[length];
            byte[] datFEF = new byte[length / 16];
            // The output is sized up to a multiple of 64. For example, 340 received bytes give a
            // 384-byte buffer with 320 bytes filled and the rest left zero.
            byte[] dataFF3 = new byte[((length + 63) / 64) * 64];
            int mod;
            int loop;
            int loopIndex = 0;
            int dataFFF_Index = 0;
            int dataFEFIndex = 0;
            int dataFF = 0;
            int dataFE = 0;
            // Only whole 34-byte frames are read. Raw data bytes are collected in dataFFF and the
            // masked scale bytes in datFEF.
            int loopCount = receive.Length / 34;
            for (int i = 0; i < loopCount; i++)
            {
                for (int j = 0; j < 32; j++)
                {
                    dataFFF[dataFFF_Index++] = receive[dataFF++];
                }

                datFEF[dataFEFIndex++] = (byte) (receive[dataFF++] & 0x3f);
                datFEF[dataFEFIndex++] = (byte) (receive[dataFF++] & 0x3f);
            }

            dataFF = 0;
            dataFE = 0;
            // Data is handled in 512-byte blocks of 32 groups, then a remainder of whole 16-byte
            // groups. Each group of 16 bytes is four high/low word pairs sharing one scale byte.
            loop = dataFFF_Index / 512;
            mod = dataFFF_Index % 512;
            for (int i = 0; i < loop; i++)
            {
                for (int j = 0; j < 32; j++)
                {
                    for (int k = 0; k < 4; k++)
                    {
                        int high = ((dataFFF[dataFF] & 0x0f) << 6) | (dataFFF[dataFF + 1] & 0x3f);
                        int low = ((dataFFF[dataFF + 2] & 0x0f) << 6) | (dataFFF[dataFF + 3] & 0x3f);
                        dataFF3[loopIndex++] = (byte) (high & 0xFF);
                        dataFF3[loopIndex++] = (byte) (((high & 0x300) >> 8) | ((datFEF[dataFE] << 2) & 0x1c));
                        dataFF3[loopIndex++] = (byte) (low & 0xFF);
                        dataFF3[loopIndex++] = (byte) (((low & 0x300) >> 8) | ((datFEF[dataFE] >> 1) & 0x1c));
                        dataFF += 4;
                    }

                    dataFE++;
                }
            }

            if (mod > 0)
            {
                loop = mod / 16;
                for (int j = 0; j < loop; j++)
                {
                    for (int k = 0; k < 4; k++)
                    {
                        int high = ((dataFFF[dataFF] & 0x0f) << 6) | (dataFFF[dataFF + 1] & 0x3f);
                        int low = ((dataFFF[dataFF + 2] & 0x0f) << 6) | (dataFFF[dataFF + 3] & 0x3f);
                        dataFF3[loopIndex++] = (byte) (high & 0xFF);
                        // This uses the same bit placement as the block loop, written with
                        // explicit masks: scale bits 0 to 2 go to bits 2 to 4 of the high word's
                        // second byte, and bits 3 to 5 go to the low word's second byte.
                        dataFF3[loopIndex++] = (byte) (((high & 0x300) >> 8) | ((datFEF[dataFE] & 0x07) << 2));
                        dataFF3[loopIndex++] = (byte) (low & 0xFF);
                        dataFF3[loopIndex++] = (byte) (((low & 0x300) >> 8) | ((datFEF[dataFE] & 0x38) >> 1));
                        dataFF += 4;
                    }

                    dataFE++;
                }
            }


            return dataFF3;
        }

        public override byte[] ConvertToICData(byte[] data)
        {
            int length = data.Length;
            int data_length;
            // All three branches produce the next multiple of 32, or the length itself if it
            // already is one. For example, 20 becomes 32, 40 becomes 64, 48 becomes 64 and 64
            // stays 64.
            if (((length % 16) > 0) && ((length % 32) > 16))
            {
                data_length = length + (16 - (length % 16));
            }
            else if (((length % 16) == 0) && ((length % 32) == 0))
            {
                data_length = length;
            }
            else
            {
                data_length = length + (32 - (length % 32));
            }

            byte[] dataFill = new byte[data_length];
            System.Array.Copy(data, dataFill, data.Length);
            int index_jihe = length;
            if (data_length != length)
            {
                for (int i = 0; i < data_length - length; i++)
                {
                    // Padding bytes are 0xFF, not zero, so the padded words read back as all ones.
                    dataFill[index_jihe++] = 0xFF;
                }
            }

            int scaleLength = data_length / 16;
            byte[] scaleData = new byte[scaleLength + 1];
            int nJiHeIndex1 = 0;
            for (int i = 0; i < scaleLength; i++)
            {
                // Each 16-byte block yields one scale byte: bits 2 to 4 of byte 1 become bits 0 to
                // 2, and bits 2 to 4 of byte 3 become bits 3 to 5.
                int nJihe = (dataFill[nJiHeIndex1 + 1] & 0x1C) >> 2;
                nJihe &= 7;
                nJihe |= (dataFill[nJiHeIndex1 + 3] & 0x1C) << 1;
                scaleData[i] = (byte) (nJihe & 0x3f);
                nJiHeIndex1 += 16;
            }

            int scaleIndex1 = 0;
            int scaleCount = data_length / 32;
            int scaleLast = data_length % 32;
            byte[] dataFF3 = new byte[data_length + scaleLength];
            index_jihe = 0;
            int dataFFF_Index_For_dataFF3 = 0;
            // Each 32 padded bytes become one 34-byte frame of 2 scale bytes followed by 16 words
            // as top 4 bits and low 6 bits. For example, 40 input bytes become 64 padded bytes and
            // 68 output bytes.
            for (int i = 0; i < scaleCount; i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    dataFF3[dataFFF_Index_For_dataFF3++] = scaleData[scaleIndex1++];
                }

                for (int j = 0; j < 16; j++)
                {
                    int high = dataFill[index_jihe++] & 0xFF;
                    high |= (dataFill[index_jihe++] & 0x03) << 8;
                    dataFF3[dataFFF_Index_For_dataFF3++] = (byte) ((high & 0x3C0) >> 6);
                    dataFF3[dataFFF_Index_For_dataFF3++] = (byte) (high & 0x3f);
                }
            }

            if (scaleLast >= 4)
            {
                if (scaleLast < 20)
                {
                    dataFF3[dataFFF_Index_For_dataFF3++] = scaleData[scaleIndex1];
                    dataFF3[dataFFF_Index_For_dataFF3++] = 0x3F;
                }
                else
                {
                    dataFF3[dataFFF_Index_For_dataFF3++] = scaleData[scaleIndex1++];
                    dataFF3[dataFFF_Index_For_dataFF3++] = scaleData[scaleIndex1];
                }

                for (int i = 0; i < scaleLast / 2; i++)
                {
                    int high = dataFill[index_jihe++] & 0xFF;
                    high |= (dataFill[index_jihe++] & 0x03) << 8;
                    dataFF3[dataFFF_Index_For_dataFF3++] = (byte) ((high & 0x3C) >> 6);
                    dataFF3[dataFFF_Index_For_dataFF3++] = (byte) (high & 0x3F);
                }
            }

            return dataFF3;
        }

        protected override int GetADR(int[] regs)
        {
            // The low nibbles of registers 48 to 52 plus 1 bit of register 53 give a 21-bit
            // address.
            return (regs[48] & 0x0f) + ((regs[49] & 0x0f) << 4) +
                   ((regs[50] & 0x0f) << 8) + ((regs[51] & 0x0f) << 12) +
                   ((regs[52] & 0x0f) << 16) + ((regs[53] & 0x01) << 20);
        }
    }
}
