/*
 * OFF_128 is 0 and OFF_64 is 1; each label repeats its name.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum D64OffType
    {
        [Description("OFF_128")]
        OFF_128,
        [Description("OFF_64")]
        OFF_64
    }
}
