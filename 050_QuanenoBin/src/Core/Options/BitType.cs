/*
 * Each member's value equals its bit width, so BIT10 casts to 10 and its label reads 10-bit.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum BitType
    {
        [Description("4-bit")]
        BIT4 = 4,
        [Description("5-bit")]
        BIT5 = 5,
        [Description("8-bit")]
        BIT8 = 8,
        [Description("10-bit")]
        BIT10 = 10
    }
}
