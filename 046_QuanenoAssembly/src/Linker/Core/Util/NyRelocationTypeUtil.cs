/*
 * Extension methods that give the linker three properties of an NY relocation type. The word width
 * depends on the type's group (CALL_29, CALL_27, CALL_34 or BRANCH_30), and the length depends on
 * its last number, so R_NY_CALL_27_19 gives width 12, length 2 and an absolute type. The first two
 * methods throw NotSupportedException for any type they do not list, while GetRelocType never
 * throws.
 */
using System;

using Quaneno.Assembly.Chips;
using Quaneno.ElfFormat;

namespace Quaneno.Assembly.Linker.Core.Util
{
    internal static class NyRelocationTypeUtil
    {
        public static int GetWordWidth(this NyRelocationType infoType)
        {
            switch (infoType)
            {
                case NyRelocationType.R_NY_CALL_29_0:
                case NyRelocationType.R_NY_CALL_29_19:
                case NyRelocationType.R_NY_CALL_29_39:
                    return 10;
                case NyRelocationType.R_NY_CALL_27_0:
                case NyRelocationType.R_NY_CALL_27_19:
                case NyRelocationType.R_NY_CALL_27_39:
                    return 12;
                case NyRelocationType.R_NY_CALL_34_0:
                case NyRelocationType.R_NY_CALL_34_19:
                case NyRelocationType.R_NY_CALL_34_39:
                    return 14;

                case NyRelocationType.R_NY_BRANCH_30_0:
                case NyRelocationType.R_NY_BRANCH_30_6:
                case NyRelocationType.R_NY_BRANCH_30_16:
                case NyRelocationType.R_NY_BRANCH_30_26:
                    return 8;

                // Any type outside the four listed groups throws here instead of getting a default
                // width.
                default:
                    throw new NotSupportedException("unknown relocation type");
            }
        }

        public static int GetRelocLen(this NyRelocationType infoType)
        {
            switch (infoType)
            {
                case NyRelocationType.R_NY_CALL_29_0:
                case NyRelocationType.R_NY_CALL_27_0:
                case NyRelocationType.R_NY_CALL_34_0:
                case NyRelocationType.R_NY_BRANCH_30_0:
                // BRANCH_30_26 has length 1 like the _0 types, while BRANCH_30_6 and _16 take 2
                // and 3 in the places where the CALL types use _19 and _39.
                case NyRelocationType.R_NY_BRANCH_30_26:
                    return 1;
                case NyRelocationType.R_NY_CALL_29_19:
                case NyRelocationType.R_NY_CALL_27_19:
                case NyRelocationType.R_NY_CALL_34_19:
                case NyRelocationType.R_NY_BRANCH_30_6:
                    return 2;
                case NyRelocationType.R_NY_CALL_29_39:
                case NyRelocationType.R_NY_CALL_27_39:
                case NyRelocationType.R_NY_CALL_34_39:
                case NyRelocationType.R_NY_BRANCH_30_16:
                    return 3;
                default:
                    throw new NotSupportedException("unknown relocation type");
            }
        }

        public static RelocType GetRelocType(this NyRelocationType infoType)
        {
            switch (infoType)
            {
                case NyRelocationType.R_NY_BRANCH_30_26:
                    // Only BRANCH_30_26 is relative; every other value is reported as absolute,
                    // including values that the other two methods reject.
                    return RelocType.Relative;
                default:
                    return RelocType.Absolute;
            }
        }
    }
}
