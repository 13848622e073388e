using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// STRONG is 0, WEAK is 1, and UNKNOWN is -1.
    /// </summary>
    public enum PullHighR
    {
        [Description("Strong")]
        STRONG,
        [Description("Weak")]
        WEAK,
        [Description("Not set")]
        UNKNOWN = -1,
        [Description("NONE")]
        NONE = 2,
        [Description("AVAILABLE")]
        AVAILABLE = 3,
        [Description("NOT_AVAILABLE")]
        NOT_AVAILABLE = 4,
        [Description("Enable")]
        Enable = 5,
        [Description("Disable")]
        Disable = 6,
        [Description("R10K")]
        R10K = 7,
        [Description("R100K")]
        R100K = 8,
        [Description("K390")]
        K390 = 9,
        [Description("M100")]
        M100 = 10
    }
}
