/*
 * Maps voltage levels to int codes whose hex digits spell the voltage with its point dropped, so
 * 1.3V is 0x13 and 1.55V is 0x155, while levels below 1V carry an 0xff prefix. Only the first
 * block has Description text for display. The block of further settings mostly counts up one by
 * one from 65430, and the closing block gives extra names to existing codes. Parsing any alias
 * works, but when several names share a value, turning that value back into a name may return any
 * of them.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    /// <summary>
    /// Numeric order does not follow voltage order: V105 is 0x105, or 261, while V50 is 0x50, or
    /// 80, so &lt; and &gt; on these values say nothing about which voltage is higher.
    /// </summary>
    public enum VoltageType
    {
        /// <summary>
        /// -1 lies outside every digit-spelled code, so it cannot be taken for a real level.
        /// </summary>
        UNKNOWN = -0x1,

        /// <summary>
        /// Sub-volt levels put 0xff before the fractional digits: 0.75V becomes 0xff75, or 65397,
        /// the largest voltage code despite being the lowest voltage.
        /// </summary>
        [Description("0.75V")]
        V075 = 0xff75,

        [Description("0.85V")]
        V085 = 0xff85,

        [Description("0.95V")]
        V095 = 0xff95,

        /// <summary>
        /// 1.05V needs three digits, 0x105, which keeps it apart from 1.5V at 0x15.
        /// </summary>
        [Description("1.05V")]
        V105 = 0x105,

        /// <summary>
        /// Two digits mean units and tenths: 1.3V drops its point and becomes 0x13, or 19.
        /// </summary>
        [Description("1.3V")]
        V13 = 0x13,

        [Description("1.4V")]
        V14 = 0x14,

        [Description("1.5V")]
        V15 = 0x15,

        /// <summary>
        /// Hundredths add a third digit, so 1.55V is 0x155, or 341.
        /// </summary>
        [Description("1.55V")]
        V155 = 0x155,

        [Description("1.6V")]
        V16 = 0x16,

        [Description("1.65V")]
        V165 = 0x165,

        [Description("1.7V")]
        V17 = 0x17,

        [Description("1.75V")]
        V175 = 0x175,

        [Description("1.8V")]
        V18 = 0x18,

        [Description("1.85V")]
        V185 = 0x185,

        [Description("1.88V")]
        V188 = 0x188,

        [Description("1.9V")]
        V19 = 0x19,

        [Description("1.95V")]
        V195 = 0x195,

        [Description("2.0V")]
        V20 = 0x20,

        [Description("2.1V")]
        V21 = 0x21,

        [Description("2.2V")]
        V22 = 0x22,

        [Description("2.3V")]
        V23 = 0x23,

        [Description("2.4V")]
        V24 = 0x24,

        [Description("2.5V")]
        V25 = 0x25,

        [Description("2.6V")]
        V26 = 0x26,

        [Description("2.7V")]
        V27 = 0x27,

        [Description("2.8V")]
        V28 = 0x28,

        [Description("2.9V")]
        V29 = 0x29,

        [Description("3.0V")]
        V30 = 0x30,

        [Description("3.2V")]
        V32 = 0x32,

        [Description("3.3V")]
        V33 = 0x33,

        [Description("3.4V")]
        V34 = 0x34,

        [Description("3.5V")]
        V35 = 0x35,

        [Description("3.6V")]
        V36 = 0x36,

        [Description("3.7V")]
        V37 = 0x37,

        [Description("4.1V")]
        V41 = 0x41,

        [Description("4.2V")]
        V42 = 0x42,

        [Description("4.5V")]
        V45 = 0x45,

        [Description("5.0V")]
        V50 = 0x50,

        /// <summary>
        /// The supply voltage itself, for a setting that follows VDD rather than a fixed level.
        /// </summary>
        [Description("VDD")]
        Vdd = 0xDD,

        /// <summary>
        /// The trim voltage a part leaves the factory with, 3.0V; the trim tables fall back to it.
        /// </summary>
        Original = V30,
        // Further values that the tools use.
        Below3_6 = 65430,
        /// <summary>
        /// These codes count up one by one from Below3_6 at 65430, just past V095 at 0xff95, or
        /// 65429. They do not spell voltages even where a name mentions one, so Normal_3_0V is not
        /// V30.
        /// </summary>
        DIY = 65431,
        DONOTCHANGE = 65432,
        DUAL_5V = 65433,
        Default = 65434,
        Default2_8 = 65435,
        Default3_2 = 65436,
        E = 65437,
        Ex2_1v = 65438,
        Ex4_8v = 65439,
        Five = 65440,
        H = 65441,
        High = 65442,
        High_1_0V = 65443,
        High_2_0V = 65444,
        ICE = 65445,
        Invalid = 65446,
        L = 65447,
        LVRopen3 = 65448,
        Low = 65449,
        M = 65450,
        MIN = 65451,
        Middle = 65452,
        NA = 65453,
        NOT_CARE = 65454,
        None = 65455,
        Normal = 65456,
        Normal_2_0V = 65457,
        Normal_2_1V = 65458,
        Normal_2_2V = 65459,
        Normal_2_5V = 65460,
        Normal_3_0V = 65461,
        Normal_5_0V = 65462,
        OptionFiveV = 65463,
        OptionTenV = 65464,
        OptionThreeV = 65465,
        P = 65466,
        PQ03V6 = 65467,
        Setting_69 = 65468,
        Three_0V = 65469,
        Up4_5 = 65470,
        V0 = 65471,
        /// <summary>
        /// Decimal literals here still follow the hex-digit spelling: 18 is 0x12, matching V1p2,
        /// and 57 is 0x39, matching V3_9.
        /// </summary>
        V1p2 = 18,
        /// <summary>
        /// 549 is 0x225, so V225 spells 2.25V in three digits; V275 at 629 (0x275) and V325 at 805
        /// (0x325) follow the same rule.
        /// </summary>
        V225 = 549,
        V275 = 629,
        V325 = 805,
        V3X = 65472,
        V3_9 = 57,
        V3r8 = 56,
        V48 = 72,
        V4r0 = 64,
        V55 = 85,
        V5_4 = 84,
        V5r1 = 81,
        V5r3 = 83,
        V6 = 96,
        V69 = 105,
        V6r6 = 102,
        VDD_4_7 = 71,
        /// <summary>
        /// 128 is 0x80, spelling 8.0V; _8V at the end is another name for it.
        /// </summary>
        VDD_8_0 = 128,
        Value_9V = 144,
        /// <summary>
        /// Volt12 through Volt9 take counted codes from 65473 up, so Volt5 and Volt5_0 are not V50
        /// and Volt3_0 is not V30.
        /// </summary>
        Volt12 = 65473,
        Volt18 = 65474,
        Volt24 = 65475,
        Volt36 = 65476,
        Volt3_0 = 65477,
        Volt5 = 65478,
        Volt5_0 = 65479,
        Volt9 = 65480,
        _2_1V3 = 65481,
        _3Va = 65482,
        _3Vb = 65483,
        _3_0_48 = 65484,
        _4_1_69 = 65485,
        _4_8V4 = 65486,
        _5_5mA = 65487,
        _6_9V4 = 65488,
        预留空间 = 65489,
        // Other names of the values above.
        FiveVolts = V50,
        /// <summary>
        /// From here on, each entry reuses a code above and adds no new one; these aliases carry no
        /// Description attribute of their own.
        /// </summary>
        LVR_1_9 = V19,
        LVR_2V = V20,
        LVR_2_0 = V20,
        LVR_2_1 = V21,
        LVR_2_2 = V22,
        LVR_2_3 = V23,
        LVR_2_4 = V24,
        OP1V9 = V19,
        OP2V0 = V20,
        OP2V1 = V21,
        OP2V2 = V22,
        OP2V3 = V23,
        ThreePointThreeVolts = V33,
        Unknown = UNKNOWN,
        V1_4 = V14,
        V1_5 = V15,
        V1_6 = V16,
        V1_7 = V17,
        V1_8 = V18,
        V1_9 = V19,
        V1p5 = V15,
        V2_0 = V20,
        V2_1 = V21,
        V2_10 = V21,
        V2_1V = V21,
        V2_2 = V22,
        V2_2V = V22,
        V2_3 = V23,
        V2_3V = V23,
        V2_4 = V24,
        V2_4V = V24,
        V2_5 = V25,
        V2_6 = V26,
        V2_7 = V27,
        V2_8 = V28,
        V2_9 = V29,
        V2p1 = V21,
        V2r0 = V20,
        V2r2 = V22,
        V2r3 = V23,
        V2r4 = V24,
        V2r5 = V25,
        V3 = V30,
        V3_0 = V30,
        V3_00 = V30,
        V3_2 = V32,
        /// <summary>
        /// V3_25 names 3.25V at 0x325, unlike V3_2, which is 3.2V at 0x32.
        /// </summary>
        V3_25 = V325,
        V3_3 = V33,
        V3_3V = V33,
        V3_5 = V35,
        V3_6 = V36,
        V3p0 = V30,
        V3r2 = V32,
        V3r3 = V33,
        V3r4 = V34,
        V3r5 = V35,
        V3r6 = V36,
        V3r7 = V37,
        /// <summary>
        /// Some aliases point at another name in the decimal block: V3r9 resolves through V3_9 to
        /// 57, that is 0x39.
        /// </summary>
        V3r9 = V3_9,
        V480 = V48,
        V4_2 = V42,
        V4_5 = V45,
        V4_8 = V48,
        V4r1 = V41,
        V4r8 = V48,
        V5 = V50,
        V5_0 = V50,
        V5r0 = V50,
        V5r4 = V5_4,
        V6_9 = V69,
        VDD19 = V19,
        VDD20 = V20,
        VDD21 = V21,
        VDD21V = V21,
        VDD22 = V22,
        VDD23 = V23,
        VDD3_0 = V30,
        VDD4V8 = V48,
        VDD5_5 = V55,
        VDD_2_1 = V21,
        VDD_30V = V30,
        VDD_3_3 = V33,
        VDD_3_4 = V34,
        VDD_3_5 = V35,
        VDD_3_V_6 = V36,
        VDD_4_0 = V4r0,
        VDD_4_1 = V41,
        VDD_4_8 = V48,
        VDD_6_9 = V69,
        V_19 = V19,
        V_20 = V20,
        V_21 = V21,
        V_22 = V22,
        V_23 = V23,
        V_3 = V30,
        V_4_8 = V48,
        V_6_9 = V69,
        Value_3V = V30,
        Value_5V = V50,
        Vdd2P2V = V22,
        Vdd_2_0V = V20,
        Voltage33 = V33,
        Voltage_2_0V = V20,
        Voltage_2_5V = V25,
        Voltage_3_0V = V30,
        Voltage_3_5V = V35,
        Voltage_4_0V = V4r0,
        Voltage_5_0V = V50,
        _1_8 = V18,
        _2_1V = V21,
        _2_4V = V24,
        _2_5 = V25,
        _2__1 = V21,
        _3V = V30,
        _3_0_V = V30,
        _3_3 = V33,
        _4_2_ = V42,
        _4_8V = V48,
        _4p8V = V48,
        _5_0V = V50,
        _5_1 = V5r1,
        _8V = VDD_8_0,
    }
}
