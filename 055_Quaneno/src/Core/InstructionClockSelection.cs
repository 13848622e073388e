using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// Instruction clock setting.
    /// </summary>
    public enum InstructionClockSelection
    {
        /// <summary>
        /// The select of 2 clock.
        /// </summary>
        [Description("2")]
        Clock2 = 2,
        /// <summary>
        /// The select of 4 clock.
        /// </summary>
        [Description("4")]
        Clock4 = 4,
        /// <summary>
        /// The select of 8 clock.
        /// </summary>
        [Description("8")]
        Clock8 = 8,
        /// <summary>
        /// Not set.
        /// </summary>
        [Description("Not set")]
        UNKNOWN = -1
    }
}
