/*
 * Maps a chip family to the number of low address bits that a short jump or call operand carries;
 * InstData uses this width to decide which high bits of the current word address to merge into a
 * jump target when it labels that target.
 */
using Quaneno.Core;

namespace Quaneno.Assembly.Disa
{
    internal static class ConstDefine
    {
        public static int GetShortJumpBit(IMaskRom mask)
        {
            switch (mask.Family)
            {
                case ChipFamily.SONSEMI503:
                    return 14;
                case ChipFamily.SONSEMI504:
                    return 16;

                case ChipFamily.MICRONPIC16:
                    return 14;
                case ChipFamily.MICRONPIC18:
                    return 16;

                case ChipFamily.MICRONPIC16BIT:
                    return 16;
                case ChipFamily.MICRONPIC16JBIT:
                    return 16;

                case ChipFamily.MICRONNY8A:
                    return 11;
                case ChipFamily.MICRONNY8B:
                    return 11;

                case ChipFamily.MICRONNY8LC:
                    return 14;
                case ChipFamily.MICRONNY8LP:
                    return 14;
                case ChipFamily.MICRONNY8LPA:
                    return 16;
                // Families with no case of their own fall through to 32.
                default:
                    return 32;
            }
        }
    }
}
