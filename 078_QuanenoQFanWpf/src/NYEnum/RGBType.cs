/*
 * Channel orders shown as letter sequences; the six values 0 to 5 cover every ordering of R, G and
 * B.
 */
using System.ComponentModel;

namespace Quaneno.QFan.Wpf.NYEnum
{
    public enum RGBType
    {
        [Description("R-G-B")]
        RGB = 0,
        [Description("R-B-G")]
        RBG = 1,
        [Description("B-R-G")]
        BRG = 2,
        [Description("B-G-R")]
        BGR = 3,
        [Description("G-B-R")]
        GBR = 4,
        [Description("G-R-B")]
        GRB = 5,
    }
}
