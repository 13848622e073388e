/*
 * High is 0, and so the default; Low is 1.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum IrCarryType
    {
        [Description("High")]
        High,
        [Description("Low")]
        Low
    }
}
