/*
 * Chooses whether a watchdog timeout raises an interrupt (0) or a reset (1).
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    /// <summary>
    ///     WDT事件
    /// </summary>
    public enum WDTEventType
    {
        [Description("Interrupt")]
        Interrupt = 0x0,

        [Description("Reset")]
        Reset = 0x1
    }
}
