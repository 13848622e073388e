using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// UNKNOWN is implicitly 4, not -1. The gains descend from 100% to 50% in declaration order.
    /// </summary>
    public enum PushPullGain
    {
        [Description("100%")]
        GAIN_MAX,
        [Description("83%")]
        GAIN_83,
        [Description("66%")]
        GAIN_66,
        [Description("50%")]
        GAIN_MIN,
        [Description("N/A")]
        UNKNOWN
    }
}
