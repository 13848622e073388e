/*
 * Two wake-up sources, PA0 as 0 and All as 1; this PA0 is 0, while PinType.PA0 is 9.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

public enum TouchWakeUpType
{
    [Description("PA0")]
    PA0 = 0,

    [Description("All")]
    All = 1
}
