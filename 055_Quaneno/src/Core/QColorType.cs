using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// The values are explicit, from 0 to 2, with -1 for Unknown.
    /// </summary>
    public enum QColorType
    {
        [Description("Unknown")]
        Unknown = -1,
        [Description("Take Turn")]
        TakeTurn = 0,
        [Description("On Route")]
        OnRoute = 1,
        [Description("Power Gauge")]
        PowerGauge = 2,

        // Names the tools use: one that respells or restates a member above shares its value.
        [Description("Blue")]
        Blue = 3,
        [Description("Red")]
        Red = 4,
        [Description("Yellow")]
        Yellow = 5
    }
}
