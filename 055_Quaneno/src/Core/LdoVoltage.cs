using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// LDO voltage type.
    /// </summary>
    public enum LdoVoltage
    {
        /// <summary>
        /// 1.8V.
        /// </summary>
        [Description("1.8V")]
        V18 = 0,
        /// <summary>
        /// 2.5V.
        /// </summary>
        [Description("2.5V")]
        V25 = 2,
        /// <summary>
        /// 3.3V.
        /// </summary>
        [Description("3.3V")]
        V33 = 1,
        /// <summary>
        /// Not set.
        /// </summary>
        [Description("Not set")]
        UNKNOWN = -1
    }
}
