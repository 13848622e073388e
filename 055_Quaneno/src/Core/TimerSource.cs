using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// Internal is 0 and External is 1.
    /// </summary>
    public enum TimerSource
    {
        [Description("Internal")]
        Internal,
        [Description("External")]
        External,
        [Description("Not set")]
        UNKNOWN = -1,
        [Description("InstructionCounter")]
        InstructionCounter = 2
    }
}
