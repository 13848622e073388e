/*
 * Current trim steps stored as one-byte codes: a positive step holds 100 plus its percent, a
 * negative step holds the percent alone, and zero is 0. Declaration order runs from +49% down to
 * -39%, which is not numeric order.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum CurrentTrimType
    {
        /// <summary>
        /// Positive49 is 0x95, which is 149, that is 100 + 49; the positive run ends at Positive4,
        /// 0x68, which is 104.
        /// </summary>
        [Description("+49%")]
        Positive49 = 0x95,
        [Description("+42%")]
        Positive42 = 0x8E,
        [Description("+35%")]
        Positive35 = 0x87,
        [Description("+32%")]
        Positive32 = 0x84,
        [Description("+29%")]
        Positive29 = 0x81,
        [Description("+28%")]
        Positive28 = 0x80,
        [Description("+25%")]
        Positive25 = 0x7D,
        [Description("+23%")]
        Positive23 = 0x7B,
        [Description("+21%")]
        Positive21 = 0x79,
        [Description("+17%")]
        Positive17 = 0x75,
        [Description("+16%")]
        Positive16 = 0x74,
        [Description("+13%")]
        Positive13 = 0x71,
        [Description("+11%")]
        Positive11 = 0x6F,
        [Description("+8%")]
        Positive8 = 0x6C,
        [Description("+5%")]
        Positive5 = 0x69,
        [Description("+4%")]
        Positive4 = 0x68,
        /// <summary>
        /// Zero is 0 and falls between the two ranges, so it is also the default value.
        /// </summary>
        [Description("0%")]
        Zero = 0x00,
        /// <summary>
        /// Negative steps hold only the magnitude, so 0x27 is 39 for -39%; every negative code
        /// stays below 100, and every positive code is at or above 104.
        /// </summary>
        [Description("-5%")]
        Minus5 = 0x05,
        [Description("-6%")]
        Minus6 = 0x06,
        [Description("-9%")]
        Minus9 = 0x09,
        [Description("-12%")]
        Minus12 = 0x0C,
        [Description("-14%")]
        Minus14 = 0x0E,
        [Description("-18%")]
        Minus18 = 0x12,
        [Description("-23%")]
        Minus23 = 0x17,
        [Description("-24%")]
        Minus24 = 0x18,
        [Description("-29%")]
        Minus29 = 0x1D,
        [Description("-34%")]
        Minus34 = 0x22,
        [Description("-39%")]
        Minus39 = 0x27,
    }
}
