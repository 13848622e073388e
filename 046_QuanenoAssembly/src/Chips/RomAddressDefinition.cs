/*
 * Static tests on ROM addresses: whether an address is in the ISR vector range of the chip's
 * family, and whether it lies in the mask ROM's reserved range.
 */
namespace Quaneno.Assembly.Chips
{
    internal static class RomAddressDefinition
    {
        /// <summary>
        /// 是否為ISR vector address, 此為barcode runtime所需
        /// </summary>
        /// <param name="maskRom"></param>
        /// <param name="address"></param>
        /// <returns></returns>
        public static bool IsISR_Address(Quaneno.Core.IMaskRom maskRom, int address)
        {
            // Ranges include both ends. NY6S, NY6HS and NY6HK accept 0x10 to 0x1F, NY6B and NY6S2
            // stop at 0x1E, and VALRATRA accepts 0x00 to 0x0F. Every other family, listed or not,
            // gives false.
            switch (maskRom.Family)
            {
                case Core.ChipFamily.NY6A: return false;
                case Core.ChipFamily.NY6S:
                case Core.ChipFamily.NY6HS:
                case Core.ChipFamily.NY6HK:
                    return 0x0010 <= address && address <= 0x001F;
                case Core.ChipFamily.NY6B:
                case Core.ChipFamily.NY6S2: return (0x0010 <= address && address <= 0x001E);
                case Core.ChipFamily.VALRATRA: return 0x0000 <= address && address <= 0x000F;
                case Core.ChipFamily.NY8: return false;
                case Core.ChipFamily.NY8AP: return false;
                case Core.ChipFamily.NY8OTPP: return false;
                case Core.ChipFamily.NY8OTPB: return false;
                default: return false;
            }
        }
        /// <summary>
        /// 是否為保留的ROM位址
        /// </summary>
        /// <param name="maskRom"></param>
        /// <param name="address"></param>
        /// <returns></returns>
        public static bool IsReservedAddress(Quaneno.Core.IMaskRom maskRom, int address)
        {
            // Mask ROMs that are not IMicronMaskRom have no reserved range here and always give
            // false. The range check includes both end addresses.
            var microMask = maskRom as Quaneno.Core.IMicronMaskRom;
            if (microMask == null)
            {
                return false;
            }
            return (microMask.ReservedRomStartAddress <= address && address <= microMask.ReservedRomEndAddress);
        }
    }
}
