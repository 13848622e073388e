using System.ComponentModel;

namespace Quaneno.QCode
{
    /// <summary>
    /// Zero value UNKNOWN displays as "not set", which the script may also write explicitly.
    /// </summary>
    internal enum PinOutputBusy
    {
        /// <summary>
        /// not set
        /// </summary>
        [Description("not set")]
        UNKNOWN,
        /// <summary>
        /// low
        /// </summary>
        [Description("low")]
        LOW,
        /// <summary>
        /// high
        /// </summary>
        [Description("high")]
        HIGH,
        // Names the chip compilers (068-072) and the editor (076) use.
        Busy,
        Busy_1,
        Busy_2,
        DEFAULT,
        DirectBusyDetectFalse,
        DirectBusyDetectTrue,
        Enable,
        Free,
        HIGH_EDGE_TRIGGER,
        HIGH_W_BUSY,
        Idle,
        LOW_EDGE_TRIGGER,
        LOW_W_BUSY,
        ON,
        UNUSE,
        USE,
        [Description("high")] Hi = HIGH,
        [Description("low")] Low = LOW,
    }
}
