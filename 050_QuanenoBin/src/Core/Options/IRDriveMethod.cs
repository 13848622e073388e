/*
 * ActiveLow, ActiveHigh and LargeSink take 0, 1 and 2 in turn; ActiveLow is the default.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum IRDriveMethod
    {
        [Description("Active Low")]
        ActiveLow,
        [Description("Active High")]
        ActiveHigh,
        [Description("Large Sink")]
        LargeSink
    }
}
