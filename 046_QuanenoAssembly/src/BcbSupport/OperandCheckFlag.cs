/*
 * Bit flags for operand checks: each check owns one bit from 0 to 6, so checks combine with
 * bitwise OR and None means no check at all.
 */
using System;

namespace Quaneno.Assembly.BcbSupport
{
    [Flags]
    public enum OperandCheckFlag
    {
        None = 0,

        CHK_ERR_ON_ALL_UNIMP = 1 << 0,
        CHK_WRN_ON_SOME_UNIMP = 1 << 1,
        CHK_ERR_ON_BIT_UNIMP = 1 << 2,
        CHK_ERR_ON_READ_ONLY = 1 << 3,
        CHK_ERR_ON_WRITE_ONLY = 1 << 4,
        CHK_ERR_ON_CROSSING_PAGE = 1 << 5,
        CHK_PROHIBIT_MACRO_CALL = 1 << 6
    }
}
