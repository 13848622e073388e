/*
 * None is 0, and the three levels follow as 1, 2 and 3 by implicit numbering.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum DeglitchLevelType
    {
        [Description("None")]
        None = 0,
        [Description("F9216")]
        F9216,
        [Description("K4608")]
        K4608,
        [Description("K2304")]
        K2304
    }
}
