/*
 * Small is 0, Large is 1 and Disabled is 2, so an unset value means Small, not Disabled.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum HysteresisLevelType
    {
        [Description("Small")]
        Small,
        [Description("Large")]
        Large,
        [Description("Disable")]
        Disabled
    }
}
