using System;
using System.Linq;

namespace Quaneno.USBClassLibrary.Core
{
    /// <summary>
    /// Reads bits from a byte array, least significant bit first within each byte, so bit 9 is bit
    /// 1 of data[1].
    /// </summary>
    internal class BitArray8
    {
        private byte[] data;
        /// <summary>
        /// Fixed at construction from data.Length * 8, so it does not follow a later change to the
        /// array length.
        /// </summary>
        private int maxBits;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="initValues">byte[] initialization</param>
        public BitArray8(byte[] initValues)
        {
            data = initValues;
            maxBits = data.Length * 8;
        }

        public int Length { get { return maxBits; } }
        /// <summary>
        /// Retrieves 0, 1 bit from a range of bits from the bit array 
        /// given a bit offset.
        /// </summary>
        /// <param name="offset">first bit in the range to be retrieved</param>
        /// <returns>a uint representing the retrieved bit</returns>
        public uint this[uint offset]
        {
            get
            {
                uint wordOffset = offset / 8;
                uint bitOffset = offset % 8;

                // Always returns 0 or 1 instead of the masked bit value.
                uint value = (data[wordOffset] & Convert.ToUInt32(1 << (int)bitOffset)) == 0 ? 0U : 1U;


                return value;
            }
        }

        /// <summary>
        /// Retrieves 0, 1 or many bits (up to the number in a word minus 1) from the bit array 
        /// given a bit offset and a number of bits.
        /// </summary>
        /// <param name="offset">first bit in the range to be retrieved</param>
        /// <param name="numBits">number of bits to be retrieved</param>
        /// <returns>a uint representing the retrieved bits</returns>
        public uint this[uint offset, uint numBits]
        {
            get
            {
                uint wordOffset = offset / 8;
                uint bitOffset = offset % 8;
                // With no spill into the next byte, at most 8 - bitOffset valid bits are left
                // after this shift.
                uint wordMask = (uint)data[wordOffset] >> (int)bitOffset;
                uint result = wordMask;

                // The range crosses a byte boundary, so the next byte supplies the upper part. For
                // example offset 6, numBits 4 takes bits 6..7 of data[0] and bits 0..1 of data[1],
                // the latter shifted left by 2.
                if (bitOffset + numBits > 8)
                {
                    result = (result | (uint)data[wordOffset + 1] << (int)(8 - bitOffset));
                }

                // The mask keeps the low numBits bits: numBits 4 gives 0xff >> 4 = 0x0F. At most 8
                // bits come back, because the mask never exceeds 0xff.
                uint rMask = (result & (uint)(0xff >> (int)(8 - numBits)));
                return rMask;
            }
        }
    }
}
