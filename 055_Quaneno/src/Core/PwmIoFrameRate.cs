/*
 * Frame-rate choices take 0 to 2 with display text, and UNKNOWN is -1.
 */
using System.ComponentModel;

namespace Quaneno.Core
{
    public enum PwmIoFrameRate
    {
        [Description("128 Hz")]
        Hz128,
        [Description("4096 Hz")]
        Hz4096,
        [Description("66 KHz")]
        KHz66,
        [Description("Not set")]
        UNKNOWN = -1
    }
}
