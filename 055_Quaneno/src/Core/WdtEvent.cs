using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// Reset is 0, Interrupt is 1 and UNKNOWN is -1.
    /// </summary>
    public enum WdtEvent
    {
        [Description("Reset")]
        Reset,
        [Description("Interrupt")]
        Interrupt,
        [Description("Not set")]
        UNKNOWN = -1,

        // Names the tools use: one that respells or restates a member above shares its value.
        [Description("IrqOutput")]
        IrqOutput = 2,
        [Description("ToggleBit1")]
        ToggleBit1 = 3
    }
}
