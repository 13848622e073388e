/*
 * Translates numeric codes into the library's flash enums: a flash code to a FlashType, a ROM code
 * to a FlashROMType and a mark code to a FlashMark. It also maps a FlashROMType to a maximum
 * sector-erase size. Each is a stateless switch, and FlashInfomation's code constructor calls all
 * four in turn.
 */
using Quaneno.Core;

namespace Quaneno.USBClassLibrary.Core
{
    internal class FlashFactory
    {
        public static FlashType GetFlashType(int flashCode)
        {
            // Several codes share a result: 248 and 250 both give MB16_Top; 242, 249 and 251 give
            // MB16_Bot; 98 and 107 give MB32_Bot. Any code not listed, including negative ones,
            // returns FlashType.Uknow.
            switch (flashCode)
            {
                case 43:
                    return FlashType.MB2_Bot;
                case 42:
                    return FlashType.MB2_Top;
                case 40:
                    return FlashType.MB2_SST;
                case 72:
                    return FlashType.MB4_SST;
                case 74:
                    return FlashType.MB4_Top;
                case 75:
                    return FlashType.MB4_Bot;
                case 138:
                    return FlashType.MB8_Top;
                case 139:
                    return FlashType.MB8_Bot;
                case 140:
                    return FlashType.MB8_Top_LV;
                case 141:
                    return FlashType.MB8_Bot_LV;
                case 242:
                    return FlashType.MB16_Bot;
                case 248:
                    return FlashType.MB16_Top;
                case 250:
                    return FlashType.MB16_Top;
                case 251:
                    return FlashType.MB16_Bot;
                case 249:
                    return FlashType.MB16_Bot;
                case 102:
                    return FlashType.MB64_Bot;
                case 106:
                    return FlashType.MB32_Top;
                case 98:
                    return FlashType.MB32_Bot;
                case 107:
                    return FlashType.MB32_Bot;
                case 214:
                    return FlashType.MB2;
                case 64:
                    return FlashType.MB4;
                default:
                    return FlashType.Uknow;
            }
        }

        public static FlashROMType GetROMType(int romCode)
        {
            // Cases 0x32, 0x16 and 0x64 are hexadecimal, so they match 50, 22 and 100, while 4, 8
            // and 2 are plain decimals. For example, a romCode of 22 gives DB16. Anything
            // unmatched returns Unknow.
            switch (romCode)
            {
                case 4:
                    return FlashROMType.DB4;
                case 8:
                    return FlashROMType.DB8;
                case 0x32:
                    return FlashROMType.DB32;
                case 0x16:
                    return FlashROMType.DB16;
                case 0x64:
                    return FlashROMType.DB64;
                case 2:
                    return FlashROMType.DB2;
            }
            return FlashROMType.Unknow;
        }

        public static FlashMark GetMARK(int markCode)
        {
            // Only 0xbf maps to SST; every other value, including 0 and -1, yields MXIC.
            if(markCode == 0xbf)
            {
                return FlashMark.SST;
            }
            return FlashMark.MXIC;
        }

        public static int GetMAXSectorEraseSize(FlashROMType romType)
        {
            // DB16 and every type without a case, DB4 and DB64 among them, return 0.
            switch (romType)
            {
                case FlashROMType.DB2:
                    return 0x27fff;
                case FlashROMType.DB8:
                    return 0x57fff;
                case FlashROMType.DB16:
                    return 0;
                case FlashROMType.DB32:
                    return 0x12ffff;
                default:
                    return 0;
            }
        }
    }
}
