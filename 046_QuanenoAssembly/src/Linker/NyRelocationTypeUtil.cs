/*
 * Extension methods that map a NyRelocationType to three relocation properties: how many units it
 * spans, whether it is absolute or relative, and its word width (8, 10, 12 or 14). The three
 * switches are independent, so a type added to the enum has to be listed in each of them.
 * GetRelocLen and GetWordWidth throw NotSupportedException for an unlisted type, while
 * GetRelocType quietly answers Absolute.
 */
using System;
using Quaneno.Assembly.Chips;
using Quaneno.ElfFormat;

namespace Quaneno.Assembly.Linker
{
    internal static class NyRelocationTypeUtil
    {
        /// <summary>
        /// Relocation length per type family: 1bit types give 1, 6bit give 2, 7bit give 3, and the
        /// assembler's R_NY8L types the number of instruction words; any other type throws.
        /// </summary>
        public static int GetRelocLen(this NyRelocationType infoType)
        {
            switch (infoType)
            {
                // In the first three groups the length follows only the bit-count prefix; the
                // suffix (S9, P9, E3 and so on) matters to GetWordWidth, not here, so R_7bit_D4
                // and R_7bit_S9 both give 3.
                case NyRelocationType.R_1bit_S9:
                case NyRelocationType.R_1bit_P9:
                case NyRelocationType.R_1bit_E3:
                case NyRelocationType.R_1bit_I4:
                case NyRelocationType.R_1bit_G4:
                    return 1;
                case NyRelocationType.R_6bit_S9:
                case NyRelocationType.R_6bit_P9:
                case NyRelocationType.R_6bit_X5:
                case NyRelocationType.R_6bit_I4:
                case NyRelocationType.R_6bit_G3:
                    return 2;
                case NyRelocationType.R_7bit_S9:
                case NyRelocationType.R_7bit_P9:
                case NyRelocationType.R_7bit_D4:
                case NyRelocationType.R_7bit_G4:
                    return 3;
                // The assembler's types: L is one word, H two and X three.
                case NyRelocationType.R_NY8LRL_8:
                case NyRelocationType.R_NY8LIL_8:
                case NyRelocationType.R_NY8LIL_10:
                case NyRelocationType.R_NY8LIL_12:
                case NyRelocationType.R_NY8LIL_14:
                    return 1;
                case NyRelocationType.R_NY8LIH_8:
                case NyRelocationType.R_NY8LIH_10:
                case NyRelocationType.R_NY8LIH_12:
                case NyRelocationType.R_NY8LIH_14:
                    return 2;
                case NyRelocationType.R_NY8LIX_8:
                case NyRelocationType.R_NY8LIX_10:
                case NyRelocationType.R_NY8LIX_12:
                case NyRelocationType.R_NY8LIX_14:
                    return 3;
                default:
                    // Reached by any value not listed above, including an integer cast to
                    // NyRelocationType that names no member.
                    throw new NotSupportedException("unknown relocation type");
            }
        }

        public static RelocType GetRelocType(this NyRelocationType infoType)
        {
            switch (infoType)
            {
                // Only R_1bit_G4 and R_NY8LRL_8 are relative; every other type, known or not, is
                // absolute.
                case NyRelocationType.R_1bit_G4:
                // R_NY8LRL_8 is the only relative type among the NY8L ones; the other two methods
                // give it one word of width 8.
                case NyRelocationType.R_NY8LRL_8:
                    return RelocType.Relative;
                default:
                    return RelocType.Absolute;
            }
        }

        /// <summary>
        /// Groups the bit-count types by suffix rather than by bit count: S9 gives 10, P9 12, E3,
        /// X5, D4 and G3 14, and I4 and G4 8. Traced example: R_6bit_P9 has length 2 from
        /// GetRelocLen and width 12 here.
        /// </summary>
        public static int GetWordWidth(this NyRelocationType infoType)
        {
            switch (infoType)
            {
                case NyRelocationType.R_1bit_S9:
                case NyRelocationType.R_6bit_S9:
                case NyRelocationType.R_7bit_S9:
                    return 10;
                case NyRelocationType.R_1bit_P9:
                case NyRelocationType.R_6bit_P9:
                case NyRelocationType.R_7bit_P9:
                    return 12;
                case NyRelocationType.R_1bit_E3:
                case NyRelocationType.R_6bit_X5:
                case NyRelocationType.R_7bit_D4:
                case NyRelocationType.R_6bit_G3:
                    return 14;
                case NyRelocationType.R_1bit_I4:
                case NyRelocationType.R_6bit_I4:
                case NyRelocationType.R_7bit_G4:
                // R_1bit_G4, the relative 1bit type, sits with the I4 group, so its width is 8.
                case NyRelocationType.R_1bit_G4:
                    return 8;
                // The assembler's types name the word width.
                case NyRelocationType.R_NY8LRL_8:
                case NyRelocationType.R_NY8LIL_8:
                case NyRelocationType.R_NY8LIH_8:
                case NyRelocationType.R_NY8LIX_8:
                    return 8;
                case NyRelocationType.R_NY8LIL_10:
                case NyRelocationType.R_NY8LIH_10:
                case NyRelocationType.R_NY8LIX_10:
                    return 10;
                case NyRelocationType.R_NY8LIL_12:
                case NyRelocationType.R_NY8LIH_12:
                case NyRelocationType.R_NY8LIX_12:
                    return 12;
                case NyRelocationType.R_NY8LIL_14:
                case NyRelocationType.R_NY8LIH_14:
                case NyRelocationType.R_NY8LIX_14:
                    return 14;
                default:
                    throw new NotSupportedException("unknown relocation type");
            }
        }
    }
}
