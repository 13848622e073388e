/*
 * Timer choices start at 1, so 0, the default, has no name; UNKNOWN is int.MaxValue.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

public enum TimerType
{
    [Description("Timer1")]
    Timer1 = 1,

    [Description("Timer2")]
    Timer2 = 2,

    [Description("UNKNOWN")]
    UNKNOWN = int.MaxValue
}
