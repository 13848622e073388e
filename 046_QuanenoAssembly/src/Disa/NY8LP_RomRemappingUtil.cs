/*
 * Moves the start of a ROM image to the top of the used area; an image shorter than that top, or
 * with a used size that fits below it, comes back unchanged.
 */
using Quaneno.Core;
using System;

namespace Quaneno.Assembly.Disa
{
    static class NY8LP_RomRemappingUtil
    {
        /// <summary>
        /// E.g. with a 4096-byte ROM and usedRom 0: highest is 2208, bytes 1888..2207 stay put,
        /// data 0..1887 moves to 2208..4095, and 0..1887 become 0xff.
        /// </summary>
        public static byte[] MoveData(MicronMaskRomBase mask, byte[] data, int usedRom)
        {
            int highest = mask.RomSizeInByte - 1888;
            int lowest = 0;

            if (data.Length < highest)
                return data;

            if (0 < usedRom && usedRom <= highest)
                return data;

            if (usedRom == 0)
                usedRom = mask.RomSizeInByte;

            byte[] output = new byte[usedRom];

            Array.Copy(data, 1888, output, 1888, highest - 1888);
            while (highest < usedRom)
            {
                output[highest] = data[lowest];
                output[lowest] = 0xff;

                ++highest;
                ++lowest;
            }

            return output;
        }
    }
}
