using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// NORMAL is 0, LARGE 1, ULTRA 2 and UNKNOWN -1.
    /// </summary>
    public enum PwmCurrent
    {
        [Description("Normal")]
        NORMAL,
        [Description("Large")]
        LARGE,
        [Description("Ultra")]
        ULTRA,
        [Description("Not set")]
        UNKNOWN = -1,
        [Description("SMALL")]
        SMALL = 3,
        [Description("HIGH")]
        HIGH = 4
    }
}
