/*
 * Sink and drive current levels: NORMAL, LARGE, SMALL and ULTRA take 0 to 3, UNKNOWN is -1, and
 * WEAK is 4. The order differs from PwmCurrent, where SMALL is 3, so casting a PwmCurrent to this
 * type by integer turns SMALL into ULTRA.
 */
using System.ComponentModel;

namespace Quaneno.Core
{
    public enum SinkDriveCurrentType
    {
        [Description("Normal")]
        NORMAL,
        [Description("Large")]
        LARGE,
        [Description("Small")]
        SMALL,
        [Description("Ultra")]
        ULTRA,
        [Description("Not set")]
        UNKNOWN = -1,
        [Description("WEAK")]
        WEAK = 4,

        // Names the tools use: one that respells or restates a member above shares its value.
        [Description("Current20mA")]
        Current20mA = 5,
        [Description("Current6mA")]
        Current6mA = 6,
        [Description("Four")]
        Four = 7,
        [Description("One")]
        One = 8,
        Small = SMALL,
        [Description("Standard")]
        Standard = 9,
        [Description("Strong")]
        Strong = 10,
        Weak = WEAK
    }
}
