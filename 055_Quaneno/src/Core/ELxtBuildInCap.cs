using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// LXT build-in capacitance.
    /// </summary>
    public enum ELxtBuildInCap
    {
        /// <summary>
        /// 0 pF.
        /// </summary>
        [Description("0 pF")]
        Pf_0 = 0,
        /// <summary>
        /// 12 pF.
        /// </summary>
        [Description("12 pF")]
        Pf_12 = 1,
        /// <summary>
        /// 14 pF.
        /// </summary>
        [Description("14 pF")]
        Pf_14 = 2,
        /// <summary>
        /// 16 pF.
        /// </summary>
        [Description("16 pF")]
        Pf_16 = 3,
        /// <summary>
        /// 18 pF.
        /// </summary>
        [Description("18 pF")]
        Pf_18 = 4,
        /// <summary>
        /// 20 pF.
        /// </summary>
        [Description("20 pF")]
        Pf_20 = 5,
        /// <summary>
        /// 22 pF.
        /// </summary>
        [Description("22 pF")]
        Pf_22 = 6,
        /// <summary>
        /// 24 pF.
        /// </summary>
        [Description("24 pF")]
        Pf_24 = 7,
        /// <summary>
        /// Unknown.
        /// </summary>
        [Description("UNKNOWN")]
        UNKNOWN = -1,

        // Names the tools use: one that respells or restates a member above shares its value.
        /// <summary>DISABLE</summary>
        [Description("DISABLE")]
        DISABLE = 8,
        /// <summary>Default</summary>
        [Description("Default")]
        Default = 9,
        /// <summary>Another name for DISABLE.</summary>
        Disable = DISABLE,
        /// <summary>Another name for Pf_0.</summary>
        Internal0pF = Pf_0,
        /// <summary>None</summary>
        [Description("None")]
        None = 10,
        /// <summary>OptionBit7IsClear</summary>
        [Description("OptionBit7IsClear")]
        OptionBit7IsClear = 11
    }
}
