/*
 * Async is 0, and so the default; Sync is 1.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum ExternalClockToInstClockType
    {
        [Description("Async")]
        Async,
        [Description("Sync")]
        Sync
    }
}
