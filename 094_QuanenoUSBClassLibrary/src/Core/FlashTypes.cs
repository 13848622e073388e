/*
 * Three internal enums name flash makers, flash ROM sizes and flash types. FlashROMType values
 * equal the number in each member name, while FlashType counts up from 0 and uses -1 for an
 * unknown type.
 */
namespace Quaneno.USBClassLibrary.Core
{
    internal enum FlashMark
    {
        SST = 0,
        MXIC = 1,
    }

    internal enum FlashROMType
    {
        Unknow = 0,
        DB2 = 2,
        DB4 = 4,
        DB8 = 8,
        DB16 = 16,
        DB32 = 32,
        DB64 = 64,
    }

    internal enum FlashType
    {
        Uknow = -1,
        MB2 = 0,
        MB2_Top = 1,
        MB2_Bot = 2,
        MB2_SST = 3,
        MB4 = 4,
        MB4_Top = 5,
        MB4_Bot = 6,
        MB4_SST = 7,
        MB8_Top = 8,
        MB8_Bot = 9,
        MB8_Top_LV = 10,
        MB8_Bot_LV = 11,
        MB16_Top = 12,
        MB16_Bot = 13,
        MB32_Top = 14,
        MB32_Bot = 15,
        MB64_Bot = 16,
    }
}
