/*
 * Clock divide ratios in which the value is the denominator, so T14 is 4 for 1/4, and T11 is 1 for
 * 1/1.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum DivideType
    {
        [Description("1/1")]
        T11 = 1,
        [Description("1/2")]
        T12 = 2,
        [Description("1/3")]
        T13 = 3,
        [Description("1/4")]
        T14 = 4,
        [Description("1/5")]
        T15 = 5,
        [Description("1/6")]
        T16 = 6,
        [Description("1/7")]
        T17 = 7,
        [Description("1/8")]
        T18 = 8,
        [Description("1/9")]
        T19 = 9,
        [Description("1/10")]
        T110 = 10,
        [Description("1/11")]
        T111 = 11,
        [Description("1/12")]
        T112 = 12,
        /// <summary>
        /// After T112 (12) the values jump to T116 at 16 and T132 at 32, so no member holds 0, 13,
        /// 14 or 15.
        /// </summary>
        [Description("1/16")]
        T116 = 16,
        [Description("1/32")]
        T132 = 32
    }
}
