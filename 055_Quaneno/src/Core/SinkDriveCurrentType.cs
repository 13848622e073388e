using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// SMALL is 2 and comes after LARGE, so the values do not sort by current.
    /// </summary>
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
        WEAK = 4
    }
}
