using System;
using System.Linq;

namespace Quaneno.USBClassLibrary.Core
{
    /// <summary>
    /// Given an externally allocated array of ints, this class will provide bit-grabbing facilities 
    /// to access specified ranges of bits.
    /// </summary>
    internal class BitArray32
    {
        /// <summary>
        /// Array of unsigned integers to access bits from
        /// </summary>
        private uint[] data;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="initValues">Array of ints to be used as the source of the bits</param>
        public BitArray32(uint[] initValues)
        {
            // The array is kept by reference, not copied, so later changes by the caller show up
            // in reads.
            data = initValues;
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
                // Bit 0 is the lowest bit of data[0]; bit 32 is the lowest bit of data[1].
                uint wordOffset = offset / 32;

                uint bitOffset = offset % 32;
                // Shifting right moves the wanted bits down to bit 0; higher bits are cleared
                // below.
                uint wordMask = data[wordOffset] >> (int)bitOffset;
                uint result = wordMask;

                // The range runs past the end of this word, so its upper part comes from the next
                // word, and data[wordOffset + 1] must exist. For example offset 28, numBits 8
                // takes bits 28..31 of data[0] and bits 0..3 of data[1], the latter shifted left
                // by 4.
                if (bitOffset + numBits > 32)
                {
                    result = (result | data[wordOffset + 1] << (int)(32 - bitOffset));
                }

                // Shifting left and then right by 32 - numBits clears every bit above numBits. For
                // example numBits 8 uses a shift of 24 and keeps the low 8 bits.
                uint rMask = (result << (int)(32 - numBits));
                rMask = (rMask >> (int)(32 - numBits));
                return rMask;
            }
        }

        /// <summary>
        /// Retrieves a single bit at the specified index in the bit array
        /// </summary>
        /// <param name="index">the index of the bit to be retrieved</param>
        /// <returns>bool representing the bit at the incoming index</returns>
        public bool this[uint index]
        {
            get
            {
                uint wordOffset = index / 32;
                uint bitOffset = index % 32;


                // Bit i is tested against the mask 1 << (i % 32) in word i / 32; for example index
                // 33 reads bit 1 of data[1].
                bool rc = (data[wordOffset] & (1 << (int)bitOffset)) != 0 ? true : false;
                return rc;
            }
        }
    }
}
