/*
 * Maps an instruction's relocation info to an ELF relocation type by instruction bus width and
 * word length. Word lengths 1, 2 and 3 pick the LIL, LIH and LIX variants for bus widths 8, 10, 12
 * and 14. For example, width 12 with length 2 gives R_NY8LIH_12. Only the 8-bit bus looks at the
 * relocation kind, and any other width or length throws NotSupportedException.
 */
using System;
using Quaneno.Assembly.Chips;
using Quaneno.ElfFormat;

namespace Quaneno.Assembly.Asm.Util
{
    internal static class RelocInfoConverter
    {
        public static NyRelocationType ConvertToNyRelocationType(this IRelocInfo relocInfo)
        {
            if (relocInfo.InstBusWidth == 8)
            {
                // A relative relocation exists only on the 8-bit bus and only for word length 1; a
                // relative relocation of length 2 or 3 throws.
                if ((relocInfo.RelType == RelocType.Relative) && (relocInfo.InstWordLength == 1))
                {
                    return NyRelocationType.R_NY8LRL_8;
                }
                // On the 8-bit bus a relocation type other than Relative or Absolute falls through
                // to the exception.
                if (relocInfo.RelType == RelocType.Absolute)
                {
                    if (relocInfo.InstWordLength == 1) return NyRelocationType.R_NY8LIL_8;
                    if (relocInfo.InstWordLength == 2) return NyRelocationType.R_NY8LIH_8;
                    if (relocInfo.InstWordLength == 3) return NyRelocationType.R_NY8LIX_8;
                }
            }
            else if (relocInfo.InstBusWidth == 10)
            {
                if (relocInfo.InstWordLength == 1) return NyRelocationType.R_NY8LIL_10;
                if (relocInfo.InstWordLength == 2) return NyRelocationType.R_NY8LIH_10;
                if (relocInfo.InstWordLength == 3) return NyRelocationType.R_NY8LIX_10;
            }
            else if (relocInfo.InstBusWidth == 12)
            {
                if (relocInfo.InstWordLength == 1) return NyRelocationType.R_NY8LIL_12;
                if (relocInfo.InstWordLength == 2) return NyRelocationType.R_NY8LIH_12;
                if (relocInfo.InstWordLength == 3) return NyRelocationType.R_NY8LIX_12;
            }
            else if (relocInfo.InstBusWidth == 14)
            {
                if (relocInfo.InstWordLength == 1) return NyRelocationType.R_NY8LIL_14;
                if (relocInfo.InstWordLength == 2) return NyRelocationType.R_NY8LIH_14;
                if (relocInfo.InstWordLength == 3) return NyRelocationType.R_NY8LIX_14;
            }
            throw new NotSupportedException("unknown type");
        }
    }
}
