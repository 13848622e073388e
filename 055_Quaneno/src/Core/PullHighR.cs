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
        UNKNOWN = -1
    }
}
