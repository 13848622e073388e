using System.ComponentModel;

namespace Quaneno.Audio.Telrevan
{
    /// <summary>
    /// Initialization type enum
    /// </summary>
    public enum InitialType : int
    {
        /// <summary>
        /// High = 1 is declared before Low = 0; Enum.GetValues sorts by value, so it lists Low
        /// first.
        /// </summary>
        [Description("High")]
        High = 1,

        [Description("Low")]
        Low = 0,

        /// <summary>
        /// Other names the tools use: the on, normal state is High and the off, minimum state is
        /// Low.
        /// </summary>
        [Description("High")]
        ON = High,

        [Description("High")]
        On = High,

        [Description("High")]
        Normal = High,

        [Description("Low")]
        OFF = Low,

        [Description("Low")]
        Off = Low,

        [Description("Low")]
        Minimum = Low,
    }
}
