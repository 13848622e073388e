/*
 * Pointer widths whose values 3, 5 and 6 differ from the bit counts; 0 has no name.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

public enum PtrType
{
    [Description("18-bit")]
    B18 = 3,

    [Description("20-bit")]
    B20 = 5,

    [Description("21-bit")]
    B21 = 6,
}
