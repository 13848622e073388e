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
        UNKNOWN = -1,

        // Names the tools use: one that respells or restates a member above shares its value.
        /// <summary>Another name for V18.</summary>
        V1_8 = V18,
        /// <summary>Another name for V25.</summary>
        V2_5 = V25,
        /// <summary>Another name for V33.</summary>
        V3_3 = V33,
        /// <summary>Voltage30</summary>
        [Description("Voltage30")]
        Voltage30 = 3,
        /// <summary>Voltage35</summary>
        [Description("Voltage35")]
        Voltage35 = 4
    }
}
