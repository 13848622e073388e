using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// The values start at 1. Zero is not a defined member.
    /// </summary>
    public enum PinConnectType
    {
        [Description("not set")]
        UNKNOWN = -1,
        [Description("sink")]
        SINK = 0x0001,
        [Description("drive")]
        DRIVE = 0x0002,
    }
}
