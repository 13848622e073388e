using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    /// <summary>
    /// Rows run 2 to 4 and columns 2 to 5; the value is (rows-2)*4 + (columns-2) + 1. For example,
    /// 3 x 4 gives 1*4 + 2 + 1 = 7, and No is 0.
    /// </summary>
    public enum MatrixCombinationType
    {
        [Description("No Matrix")]
        No = 0,
        [Description("2 x 2")]
        x22 = 1,
        [Description("2 x 3")]
        x23 = 2,
        [Description("2 x 4")]
        x24 = 3,
        [Description("2 x 5")]
        x25 = 4,
        [Description("3 x 2")]
        x32 = 5,
        [Description("3 x 3")]
        x33 = 6,
        [Description("3 x 4")]
        x34 = 7,
        [Description("3 x 5")]
        x35 = 8,
        [Description("4 x 2")]
        x42 = 9,
        [Description("4 x 3")]
        x43 = 10,
        [Description("4 x 4")]
        x44 = 11,
        [Description("4 x 5")]
        x45 = 12

    }
}
