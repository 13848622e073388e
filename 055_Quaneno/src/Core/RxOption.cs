/*
 * The options 8u, 10u, 2u and 5u take 0 to 3 in that order, not by size. UNKNOWN is -1.
 */
using System.ComponentModel;

namespace Quaneno.Core
{
    public enum RxOption
    {
        [Description("8u")]
        U_8,
        [Description("10u")]
        U_10,
        [Description("2u")]
        U_2,
        [Description("5u")]
        U_5,
        [Description("Not set")]
        UNKNOWN = -1
    }
}
