/*
 * Hysteresis Small is 0 and Large is 1 with display text, and UNKNOWN is -1.
 */
using System.ComponentModel;

namespace Quaneno.Core
{
    public enum TouchHysteresisMode
    {
        [Description("Small")]
        Small,
        [Description("Large")]
        Large,
        [Description("Not set")]
        UNKNOWN = -1
    }
}
