using System.ComponentModel;

namespace Quaneno.QCode
{
    /// <summary>
    /// Zero value displays as "not set"; the other descriptions give the trigger level.
    /// </summary>
    internal enum PinTriggerType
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
        LOW_TRIGGER,
        /// <summary>
        /// high
        /// </summary>
        [Description("high")]
        HIGH_TRIGGER,
        // Names the chip compilers (068-072) and the editor (076) use.
        EDGE,
        EDGE_TRIGGER,
        FALLING,
        Flash,
        HOLD,
        NEGATIVE_EDGE,
        NONE,
        PULSE_EDGE,
        Push,
        RISING,
        Falling = FALLING,
        [Description("high")] High = HIGH_TRIGGER,
        Rising = RISING,
    }
}
