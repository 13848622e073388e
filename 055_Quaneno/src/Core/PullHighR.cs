/*
 * Pull-high resistor choices. STRONG is 0, WEAK is 1 and UNKNOWN is -1, and explicit values follow
 * from 2 to 38. Each member has display text except the names that share an earlier value. Several
 * names that read alike hold different values, so members must be matched by value, not by
 * spelling.
 */
using System.ComponentModel;

namespace Quaneno.Core
{
    public enum PullHighR
    {
        [Description("Strong")]
        STRONG,
        [Description("Weak")]
        WEAK,
        [Description("Not set")]
        UNKNOWN = -1,
        /// <summary>
        /// The explicit 2 is needed here: after UNKNOWN = -1, a member with no initializer would
        /// get 0, the same value as STRONG.
        /// </summary>
        [Description("NONE")]
        NONE = 2,
        [Description("AVAILABLE")]
        AVAILABLE = 3,
        [Description("NOT_AVAILABLE")]
        NOT_AVAILABLE = 4,
        [Description("Enable")]
        Enable = 5,
        [Description("Disable")]
        Disable = 6,
        [Description("R10K")]
        R10K = 7,
        /// <summary>
        /// R100K (8), K100 (13), OHM100K (18), R100KOHM (23) and _100K (36) are five separate
        /// values, so an equality test between any two of them is false.
        /// </summary>
        [Description("R100K")]
        R100K = 8,
        [Description("K390")]
        K390 = 9,
        [Description("M100")]
        M100 = 10,

        // Names the tools use: one that respells or restates a member above shares its value.
        [Description("ClassBResistor")]
        ClassBResistor = 11,
        [Description("ClassCResistor")]
        ClassCResistor = 12,
        Enabled = Enable,
        [Description("K100")]
        K100 = 13,
        [Description("K1200")]
        K1200 = 14,
        [Description("NOUSE")]
        NOUSE = 15,
        [Description("No")]
        No = 16,
        NoUse = NOUSE,
        None = NONE,
        [Description("Normal")]
        Normal = 17,
        [Description("OHM100K")]
        OHM100K = 18,
        [Description("OHM10K")]
        OHM10K = 19,
        [Description("Ohm370K")]
        Ohm370K = 20,
        [Description("Ohm400K")]
        Ohm400K = 21,
        [Description("R1000k")]
        R1000k = 22,
        [Description("R100KOHM")]
        R100KOHM = 23,
        [Description("R47K")]
        R47K = 24,
        [Description("R_150K_OHM")]
        R_150K_OHM = 25,
        [Description("R_68K")]
        R_68K = 26,
        /// <summary>
        /// R_UNKNOWN (27), Undef (31) and Unspecified (32) are ordinary values, distinct from
        /// UNKNOWN (-1). A test against UNKNOWN alone matches none of them.
        /// </summary>
        [Description("R_UNKNOWN")]
        R_UNKNOWN = 27,
        [Description("Resist100KWithOscillatorInput")]
        Resist100KWithOscillatorInput = 28,
        Strong = STRONG,
        [Description("UNUSE")]
        UNUSE = 29,
        [Description("USE")]
        USE = 30,
        [Description("Undef")]
        Undef = 31,
        [Description("Unspecified")]
        Unspecified = 32,
        Use = USE,
        [Description("V20k")]
        V20k = 33,
        [Description("WO_R")]
        WO_R = 34,
        Weak = WEAK,
        [Description("Yes")]
        Yes = 35,
        [Description("_100K")]
        _100K = 36,
        [Description("_1_0MQ")]
        _1_0MQ = 37,
        [Description("circa1K5")]
        circa1K5 = 38
    }
}
