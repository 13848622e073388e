using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// LVR voltage.
    /// </summary>
    public enum LvrVoltage
    {
        /// <summary>
        /// 1.8V.
        /// </summary>
        [Description("1.8V")]
        V18 = 0,
        /// <summary>
        /// 2.0V.
        /// </summary>
        [Description("2.0V")]
        V20 = 1,
        /// <summary>
        /// 2.2V.
        /// </summary>
        [Description("2.2V")]
        V22 = 2,
        /// <summary>
        /// 2.4V.
        /// </summary>
        [Description("2.4V")]
        V24 = 3,
        /// <summary>
        /// 2.7V.
        /// </summary>
        [Description("2.7V")]
        V27 = 4,
        /// <summary>
        /// 3.0V.
        /// </summary>
        [Description("3.0V")]
        V30 = 5,
        /// <summary>
        /// 3.2V.
        /// </summary>
        [Description("3.2V")]
        V32 = 6,
        /// <summary>
        /// 3.3V.
        /// </summary>
        [Description("3.3V")]
        V33 = 9,
        /// <summary>
        /// 3.4V.
        /// </summary>
        [Description("3.4V")]
        V34 = 24,
        /// <summary>
        /// 3.5V.
        /// </summary>
        [Description("3.5V")]
        V35 = 7,
        /// <summary>
        /// 3.6V.
        /// </summary>
        [Description("3.6V")]
        V36 = 10,
        /// <summary>
        /// 4.2V.
        /// </summary>
        [Description("4.2V")]
        V42 = 8,
        /// <summary>
        /// 1.6V.
        /// </summary>
        [Description("1.6V")]
        V16 = 11,
        /// <summary>
        /// 1.9V.
        /// </summary>
        [Description("1.9V")]
        V19 = 12,        
        /// <summary>
        /// 1.4V.
        /// </summary>
        [Description("1.4V")]
        V14 = 13,
        /// <summary>
        /// 2.1V.
        /// </summary>
        [Description("2.1V")]
        V21 = 14,
        /// <summary>
        /// 2.5V.
        /// </summary>
        [Description("2.5V")]
        V25 = 15,
        /// <summary>
        /// 2.6V.
        /// </summary>
        [Description("2.6V")]
        V26 = 16,
        /// <summary>
        /// 2.8V.
        /// </summary>
        [Description("2.8V")]
        V28 = 17,
        /// <summary>
        /// 2.9V.
        /// </summary>
        [Description("2.9V")]
        V29 = 18,
        /// <summary>
        /// 1.5V.
        /// </summary>
        [Description("1.5V")]
        V15 = 19,
        /// <summary>
        /// 1.7V.
        /// </summary>
        [Description("1.7V")]
        V17 = 20,
        /// <summary>
        /// 2.3V.
        /// </summary>
        [Description("2.3V")]
        V23 = 21,
        /// <summary>
        /// 1.55V.
        /// </summary>
        [Description("1.55V")]
        V155 = 22,
        /// <summary>
        /// 1.65V.
        /// </summary>
        [Description("1.65V")]
        V165 = 23,
        /// <summary>
        /// Not set.
        /// </summary>
        [Description("Not set")]
        UNKNOWN = -1
    }
}
