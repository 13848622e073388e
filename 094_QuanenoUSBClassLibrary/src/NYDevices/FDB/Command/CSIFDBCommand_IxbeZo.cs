using Quaneno.USBClassLibrary.USBClassBase;
using Quaneno.Tools;
using DataBuffer = Quaneno.USBClassLibrary.Core.DataBuffer;

namespace Quaneno.USBClassLibrary.NYDevices.FDB.Command
{
    /// <summary>
    /// Variant of NY1234 with a full 8-bit high length byte and a 1:1 wire size: each pair of image
    /// bytes fits into one pair of wire bytes.
    /// </summary>
    class CSIFDBCommand_IxbeZo : CSIFDBCommand_NY1234
    {
        public override byte MaxBufferLengthHighBit => 0xff;

        public CSIFDBCommand_IxbeZo(USBKernel kernel)
            : base(kernel)
        {
        }

        /// <summary>
        /// Decodes pairs: the first output byte is rebuilt as in NY1234, and the second takes bits
        /// 2-5 of the first wire byte. The bounds check stops at the end of the output.
        /// </summary>
        protected override unsafe void ConvertReadData( byte[] outputDatas, byte[] buffer, int index, int length)
        {
            for (int i = 0; i < length; i += 2)
            {
                for (int j = 0; j < 2; j++)
                {
                    if (outputDatas.Length <= ((index + i) +j))
                        break;
                    outputDatas[(index + i) +j] = (byte)(0 == j ? ((buffer[i] & 3) << 6) | buffer[i + 1] : ((buffer[i] & 0x3c) >> 2));
                }
            }
        }

        /// <summary>
        /// Packs each pair: bits 6-7 of the even byte plus bits 0-3 of the odd byte, shifted up by
        /// 2, go in the first wire byte; the second carries bits 0-5. An odd length is padded with
        /// a zero byte to a full pair.
        /// </summary>
        protected override unsafe byte[] ReorderData(byte[] data)
        {
            if (data != null && data.Length > 0)
            {
                byte[] outData = new byte[(data.Length + 1) & ~1];
                for (int i = 0; i < data.Length; i += 2)
                {
                    outData[i] = (byte)(((data[i] & 0xc0) >> 6) & 0x03); // 将伪buffer bit0-bit1 保存到 pBufferByte bit0-bit1   14
                    outData[i] |= (byte)((((i + 1 < data.Length ? data[i + 1] : 0) & 0x0f) << 2) & 0x3c);
                    outData[i + 1] = (byte)(data[i] & 0x3f);	// 将伪buffer bit2-bit7 保存到 pBufferByte bit2-bit7
                }
                return outData;
            }
            return data;
        }
    }
}
