using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    /// <summary>
    /// Each value is the clock count in its label, for example T4 is 4.
    /// </summary>
    public enum InstructionClockType
    {
        [Description("2T")]
        T2 = 2,
        [Description("4T")]
        T4 = 4,
        // Further values that the tools use.
        _1MHz = 5,
        _500K = 6,
    }
}
