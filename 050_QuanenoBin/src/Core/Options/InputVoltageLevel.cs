/*
 * Explicit values 0 to 5 label input thresholds as fractions of VDD; CMOS_Level (4) and TTL_Level
 * (5) show the high and low pairs of 0–1 and 2–3 together.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum InputVoltageLevel
    {
        [Description("0.7VDD")]
        CMOS_HighLevel = 0,
        [Description("0.3VDD")]
        CMOS_LowLevel = 1,
        [Description("0.5VDD")]
        TTL_HighLevel = 2,
        [Description("0.2VDD")]
        TTL_LowLevel = 3,
        [Description("0.7/0.3VDD")]
        CMOS_Level = 4,
        [Description("0.5/0.2VDD")]
        TTL_Level = 5
    }
}
