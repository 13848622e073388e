/*
 * Defines the numeric codes the library uses for chip families, chip series, revisions, groups and
 * generations, plus several smaller option enums. Most enums hold a core block first and then,
 * after a marker comment, extra names. Each extra name either restates a member with "= Member" or
 * takes a fresh number of its own, so one value can answer to several names. Any stored or cast
 * value carries the number, not the name: changing a value moves it to a different member, and
 * giving two names one value merges them. Enum members may refer to members declared further down,
 * and several aliases here do.
 */
using System;
using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    ///     ASIC model
    /// </summary>
    public enum ChipFamily
    {
        /// <summary>
        /// Core ChipFamily values step by 0x10, from NY1A (0x10) to NX1 (0xA0), and later members
        /// are pinned into the unused values of each step. No member equals 0, so a ChipFamily
        /// field left at its default holds an unnamed value and ToString gives "0".
        /// </summary>
        [Description("NY1")]
        NY1A = 0x10,
        /// <summary>
        /// 0x20. NY2 and Ny2A restate it further down, and the pinned NY2 names fill 0x22 to 0x2B
        /// in the same step.
        /// </summary>
        [Description("NY2")]
        NY2A = 0x20,
        /// <summary>
        /// 0x30. The four members after it take 0x31 to 0x34 by implicit counting, which is why NY3
        /// further down is pinned at 0x35 rather than following on from here.
        /// </summary>
        [Description("NY3")]
        NY3A = 0x30,
        /// <summary>
        /// Implicit value: NY3A 0x30 + 1 = 0x31. Inserting a member between NY3A and NY3W would
        /// shift this value and each following implicit value by one.
        /// </summary>
        [Description("NY3(B)")]
        NY3B,
        /// <summary>
        /// Implicit 0x32, one past NY3B.
        /// </summary>
        [Description("NY3(L)")]
        NY3L,
        /// <summary>
        /// Implicit 0x33, one past NY3L.
        /// </summary>
        [Description("NY3(M)")]
        NY3M,
        /// <summary>
        /// Implicit 0x34, the last of the run. NY3 is pinned at 0x35, so it does not land on this
        /// value.
        /// </summary>
        [Description("NY3(W)")]
        NY3W,
        /// <summary>
        /// 0x40. NY4, Ny4, Ny4A and Ny4Bit4 all restate it, but only this member and NY4 carry a
        /// description.
        /// </summary>
        [Description("NY4")]
        NY4A = 0x40,
        /// <summary>
        /// Pinned at NY4A + 1 = 0x41. Ny4Bit4_Plus restates it, so both names share 0x41, and only
        /// this one carries a description.
        /// </summary>
        [Description("NY4+(EOL)")]
        IxbeZoVirtual = 0x41,

        /// <summary>
        /// 0x50. NY5, Ny5, Ny5A and Ny5Bit4 all restate it.
        /// </summary>
        [Description("NY5")]
        NY5A = 0x50,
        /// <summary>
        /// Implicit: NY5A 0x50 + 1 = 0x51. This is the value Ny5Bit4_Plus restates, and its text
        /// "NY5+" is the only description attached to 0x51.
        /// </summary>
        [Description("NY5+")]
        IxbeZo,
        /// <summary>
        /// 0x60. NY6, Ny6, Ny6A and NBxE0908 (through Ny6) all restate it.
        /// </summary>
        [Description("NY6")]
        NY6A = 0x60,
        /// <summary>
        /// The description text "VALRATRA" is the same text the VALRATRA alias carries. That alias,
        /// Ny7A, Ny7Bit4, Valratra and NBxE1008 all resolve to this 0x70.
        /// </summary>
        [Description("VALRATRA")]
        NY7A = 0x70,
        /// <summary>
        /// 0x80. No member restates it directly. NY8 further down has the separate value 0x89 but
        /// uses the same description text "NY8".
        /// </summary>
        [Description("NY8")]
        NY8A = 0x80,
        [Description("NY8T")]
        NY8T,
        /// <summary>
        /// TELTENIX and NY8F9 are given out of order. NY8T gets 0x81 from NY8A + 1, and the value 0x82
        /// belongs to NY8F9.
        /// </summary>
        [Description("TELTENIX")]
        TELTENIX = 0x83,
        /// <summary>
        /// Explicit value, so its place after TELTENIX does not matter. A member added right after
        /// this one without a value would also get 0x83 and share TELTENIX's number.
        /// </summary>
        [Description("NY8F")]
        NY8F9 = 0x82,
        /// <summary>
        /// 0x90. NY9TA follows at 0x91 and NY9UB counts on to 0x92, so the NY9U and NY9T aliases
        /// further down all resolve into 0x90 to 0x92.
        /// </summary>
        [Description("NY9U")]
        NY9UA = 0x90,
        /// <summary>
        /// Explicit 0x91, one past NY9UA. NY9T, Ny9T and NY9t chain back to this value.
        /// </summary>
        [Description("NY9T")]
        NY9TA = 0x91,
        /// <summary>
        /// Implicit: the count continues from the member just above. So this is NY9TA 0x91 + 1 =
        /// 0x92, not NY9UA + 1.
        /// </summary>
        [Description("NY9U(B)")]
        NY9UB,
        /// <summary>
        /// 0xA0. Nx1 restates it, and NBxB1008 reaches it through Nx1.
        /// </summary>
        [Description("NX1")]
        NX1 = 0xA0,
        /// <summary>
        /// 0xA1. Nx1EF and Nx1ef restate it, and the pinned NX names after it fill 0xA2 to 0xAF.
        /// </summary>
        [Description("NX1EF")]
        NX1EF = 0xA1,
        /// <summary>
        /// The attribute belongs to the SPI member two lines down; the plain comment between them
        /// does not detach it.
        /// </summary>
        [Description("SPI")]
        // it's not an ASIC
        SPI = 0xE0,
        /// <summary>
        /// 0xFF is the top of the one-byte range that holds every core member. UNKNOW, Unknow and
        /// Unknown restate it, while ChipFamilyUnknown, Invalid, NotSet and Undefined each hold
        /// separate values.
        /// </summary>
        [Description("Unknown")]
        UNKNOWN = 0xFF,

        // Names the tools use: one that respells or restates a member above shares its value.
        [Description("A3880")]
        A3880 = 0x100,
        /// <summary>
        /// The extra names take fresh values counting up from 0x100, one past the one-byte core, in
        /// roughly the order declared. Exceptions are members that restate a core member and
        /// members pinned into a core gap, such as MICRONNY8A at 0x84.
        /// </summary>
        [Description("A3881")]
        A3881 = 0x101,
        [Description("ARM_Cortex_M0_V2")]
        ARM_Cortex_M0_V2 = 0x102,
        [Description("AbNocode")]
        AbNocode = 0x103,
        [Description("All")]
        All = 0x104,
        [Description("BT67X_BT68X")]
        BT67X_BT68X = 0x105,
        [Description("BTMCU")]
        BTMCU = 0x106,
        [Description("BarLow2")]
        BarLow2 = 0x107,
        [Description("Butterfly")]
        Butterfly = 0x108,
        [Description("CHIP_FAMILY_NX1_MP3_00")]
        CHIP_FAMILY_NX1_MP3_00 = 0x109,
        [Description("CHIP_FAMILY_NX1_MP3_330")]
        CHIP_FAMILY_NX1_MP3_330 = 0x10A,
        [Description("CMS79")]
        CMS79 = 0x10B,
        [Description("CSI3_N2")]
        CSI3_N2 = 0x10C,
        [Description("CSI4_N1")]
        CSI4_N1 = 0x10D,
        [Description("CSI4_N2")]
        CSI4_N2 = 0x10E,
        [Description("CSI5_N1")]
        CSI5_N1 = 0x10F,
        [Description("CSI5_N2")]
        CSI5_N2 = 0x110,
        [Description("CSI6_N1")]
        CSI6_N1 = 0x111,
        [Description("CSI6_N2")]
        CSI6_N2 = 0x112,
        [Description("CSI7")]
        CSI7 = 0x113,
        [Description("CX0030")]
        CX0030 = 0x114,
        [Description("CYBERON_SDS_145x")]
        CYBERON_SDS_145x = 0x115,
        [Description("CYBERON_SDS_14xxxx")]
        CYBERON_SDS_14xxxx = 0x116,
        /// <summary>
        /// 0x117 is a value of its own and not an alias of UNKNOWN (0xFF), so an equality test
        /// against UNKNOWN is false for this member.
        /// </summary>
        [Description("ChipFamilyUnknown")]
        ChipFamilyUnknown = 0x117,
        [Description("Core8")]
        Core8 = 0x118,
        [Description("Cpx")]
        Cpx = 0x119,
        [Description("Current")]
        Current = 0x11A,
        [Description("DA3010_A1")]
        DA3010_A1 = 0x11B,
        [Description("DA3839_A1")]
        DA3839_A1 = 0x11C,
        [Description("DALSAFEN110B")]
        DALSAFEN110B = 0x11D,
        [Description("Daltaza3N")]
        Daltaza3N = 0x11E,
        [Description("EM78PT564K")]
        EM78PT564K = 0x11F,
        [Description("EP")]
        EP = 0x120,
        [Description("ETOUCH3")]
        ETOUCH3 = 0x121,
        [Description("EV383F")]
        EV383F = 0x122,
        [Description("EV399F")]
        EV399F = 0x123,
        [Description("EV512")]
        EV512 = 0x124,
        [Description("Eruca")]
        Eruca = 0x125,
        [Description("EspressoGeneric")]
        EspressoGeneric = 0x126,
        [Description("F0614")]
        F0614 = 0x127,
        [Description("F1008C")]
        F1008C = 0x128,
        [Description("F1026")]
        F1026 = 0x129,
        [Description("F14")]
        F14 = 0x12A,
        [Description("F15")]
        F15 = 0x12B,
        [Description("F16")]
        F16 = 0x12C,
        [Description("F16_B")]
        F16_B = 0x12D,
        [Description("F17_A")]
        F17_A = 0x12E,
        [Description("F17_B")]
        F17_B = 0x12F,
        [Description("F2")]
        F2 = 0x130,
        [Description("F2L")]
        F2L = 0x131,
        [Description("F2LF")]
        F2LF = 0x132,
        [Description("FAMILY_COCKATOO")]
        FAMILY_COCKATOO = 0x133,
        [Description("FAMILY_CROSSBILL")]
        FAMILY_CROSSBILL = 0x134,
        [Description("FAMILY_CROW")]
        FAMILY_CROW = 0x135,
        [Description("FAMILY_CUCKOO")]
        FAMILY_CUCKOO = 0x136,
        [Description("FAMILY_DATA")]
        FAMILY_DATA = 0x137,
        [Description("FAMILY_FAMTNKADUAL")]
        FAMILY_FAMTNKADUAL = 0x138,
        [Description("FAMILY_FEBIRD")]
        FAMILY_FEBIRD = 0x139,
        [Description("FAMILY_HORNBILL")]
        FAMILY_HORNBILL = 0x13A,
        [Description("FAMILY_ICE")]
        FAMILY_ICE = 0x13B,
        [Description("FAMILY_LESHAN")]
        FAMILY_LESHAN = 0x13C,
        [Description("FAMILY_MACAW")]
        FAMILY_MACAW = 0x13D,
        /// <summary>
        /// The FAMILY_ names take their own fresh values: FAMILY_NX1 is 0x13E, not NX1's 0xA0, and
        /// FAMILY_NY5 two entries down is 0x140, not NY5A's 0x50.
        /// </summary>
        [Description("FAMILY_NX1")]
        FAMILY_NX1 = 0x13E,
        [Description("FAMILY_NY1BT_32")]
        FAMILY_NY1BT_32 = 0x13F,
        [Description("FAMILY_NY5")]
        FAMILY_NY5 = 0x140,
        [Description("FAMILY_NY5_PLUS")]
        FAMILY_NY5_PLUS = 0x141,
        [Description("FAMILY_NY6")]
        FAMILY_NY6 = 0x142,
        [Description("FAMILY_NY6_3M")]
        FAMILY_NY6_3M = 0x143,
        [Description("FAMILY_NY8")]
        FAMILY_NY8 = 0x144,
        [Description("FAMILY_OWLDOUBLE")]
        FAMILY_OWLDOUBLE = 0x145,
        [Description("FAMILY_PEACOCK")]
        FAMILY_PEACOCK = 0x146,
        [Description("FAMILY_SIRIUS")]
        FAMILY_SIRIUS = 0x147,
        [Description("FAMILY_TYPE1CLASS3")]
        FAMILY_TYPE1CLASS3 = 0x148,
        [Description("FAMILY_TYPE2CLASS3")]
        FAMILY_TYPE2CLASS3 = 0x149,
        [Description("FAMILY_TYPE4CLASS3")]
        FAMILY_TYPE4CLASS3 = 0x14A,
        [Description("FAMILY_VALRATRA")]
        FAMILY_VALRATRA = 0x14B,
        [Description("FAMILY_VALRATRA_1M")]
        FAMILY_VALRATRA_1M = 0x14C,
        [Description("FAMTNKASPI")]
        FAMTNKASPI = 0x14D,
        [Description("FAMTYPE5CLASS")]
        FAMTYPE5CLASS = 0x14E,
        [Description("F_82NS")]
        F_82NS = 0x14F,
        [Description("F_841AB")]
        F_841AB = 0x150,
        [Description("G726")]
        G726 = 0x151,
        [Description("G81")]
        G81 = 0x152,
        [Description("G85")]
        G85 = 0x153,
        [Description("G86")]
        G86 = 0x154,
        [Description("GCM3")]
        GCM3 = 0x155,
        [Description("GCM4")]
        GCM4 = 0x156,
        [Description("GCM5")]
        GCM5 = 0x157,
        [Description("Gianna")]
        Gianna = 0x158,
        [Description("HC88")]
        HC88 = 0x159,
        [Description("HT24E")]
        HT24E = 0x15A,
        [Description("HT24F")]
        HT24F = 0x15B,
        [Description("HT66F1")]
        HT66F1 = 0x15C,
        [Description("I3H")]
        I3H = 0x15D,
        [Description("IC")]
        IC = 0x15E,
        [Description("ISP")]
        ISP = 0x15F,
        /// <summary>
        /// 0x160 is separate from IxbeZo (0x51). IxbeZoTone and IxbeZo_port below also have values
        /// of their own.
        /// </summary>
        [Description("IXBEZO_B")]
        IXBEZO_B = 0x160,
        /// <summary>
        /// Like NotSet, Undefined and Unsupported further down, this member has its own value and
        /// compares unequal to UNKNOWN (0xFF).
        /// </summary>
        [Description("Invalid")]
        Invalid = 0x161,
        [Description("IxbeZoTone")]
        IxbeZoTone = 0x162,
        [Description("IxbeZo_port")]
        IxbeZo_port = 0x163,
        [Description("KR5")]
        KR5 = 0x164,
        [Description("KW004")]
        KW004 = 0x165,
        [Description("KW005")]
        KW005 = 0x166,
        [Description("KW007")]
        KW007 = 0x167,
        [Description("M46")]
        M46 = 0x168,
        [Description("M47")]
        M47 = 0x169,
        [Description("M5DX")]
        M5DX = 0x16A,
        [Description("MCU")]
        MCU = 0x16B,
        [Description("MHeroX")]
        MHeroX = 0x16C,
        /// <summary>
        /// Pinned inside the core NY8 step. 0x84 to 0x88 continue straight on from TELTENIX at
        /// 0x83, and NY8 comes next at 0x89. A value of 0x83 or lower here would silently turn the
        /// name into an alias of a core member.
        /// </summary>
        [Description("MICRONNY8A")]
        MICRONNY8A = 0x84,
        [Description("MICRONNY8B")]
        MICRONNY8B = 0x85,
        [Description("MICRONNY8LC")]
        MICRONNY8LC = 0x86,
        [Description("MICRONNY8LP")]
        MICRONNY8LP = 0x87,
        [Description("MICRONNY8LPA")]
        MICRONNY8LPA = 0x88,
        /// <summary>
        /// The fresh count resumes at 0x16D, one past MHeroX.
        /// </summary>
        [Description("MICRONPIC16")]
        MICRONPIC16 = 0x16D,
        [Description("MICRONPIC16BIT")]
        MICRONPIC16BIT = 0x16E,
        [Description("MICRONPIC16JBIT")]
        MICRONPIC16JBIT = 0x16F,
        [Description("MICRONPIC18")]
        MICRONPIC18 = 0x170,
        [Description("ML620xx")]
        ML620xx = 0x171,
        [Description("ML621xx")]
        ML621xx = 0x172,
        [Description("MP3")]
        MP3 = 0x173,
        [Description("MROM")]
        MROM = 0x174,
        [Description("Magic3")]
        Magic3 = 0x175,
        [Description("Magic4")]
        Magic4 = 0x176,
        [Description("Magic6")]
        Magic6 = 0x177,
        [Description("Magic7")]
        Magic7 = 0x178,
        [Description("Magic8")]
        Magic8 = 0x179,
        [Description("MaskROM")]
        MaskROM = 0x17A,
        [Description("MicroController")]
        MicroController = 0x17B,
        [Description("Micron05")]
        Micron05 = 0x17C,
        [Description("Midi")]
        Midi = 0x17D,
        [Description("N3")]
        N3 = 0x17E,
        [Description("N76E")]
        N76E = 0x17F,
        [Description("NA51084")]
        NA51084 = 0x180,
        [Description("NA51089")]
        NA51089 = 0x181,
        /// <summary>
        /// Refers forward to Nx1, which is declared much lower. Enum members may name later members
        /// as long as no cycle forms, so this resolves Nx1 → NX1 → 0xA0. Being a bare alias, it
        /// carries no Description attribute.
        /// </summary>
        NBxB1008 = Nx1,
        /// <summary>
        /// Resolves Ny5d → NY5D → 0x5A.
        /// </summary>
        NBxE0904 = Ny5d,
        /// <summary>
        /// Resolves Ny6 → NY6 → NY6A → 0x60.
        /// </summary>
        NBxE0908 = Ny6,
        /// <summary>
        /// Resolves Valratra → VALRATRA → NY7A → 0x70.
        /// </summary>
        NBxE1008 = Valratra,
        /// <summary>
        /// The fresh count resumes at 0x186, past NA51089 at 0x181.
        /// </summary>
        [Description("ND0")]
        ND0 = 0x186,
        [Description("NIL")]
        NIL = 0x187,
        [Description("NIRVANA")]
        NIRVANA = 0x188,
        [Description("NM3")]
        NM3 = 0x189,
        /// <summary>
        /// 0x18A. None restates it. It is separate from UNKNOWN (0xFF) and from Non (0x1F4).
        /// </summary>
        [Description("NONE")]
        NONE = 0x18A,
        [Description("NP13")]
        NP13 = 0x18B,
        [Description("NP30")]
        NP30 = 0x18C,
        [Description("NP31")]
        NP31 = 0x18D,
        [Description("NP40")]
        NP40 = 0x18E,
        [Description("NP41")]
        NP41 = 0x18F,
        [Description("NP50")]
        NP50 = 0x190,
        [Description("NP60")]
        NP60 = 0x191,
        [Description("NP61")]
        NP61 = 0x192,
        [Description("NP62")]
        NP62 = 0x193,
        [Description("NP70")]
        NP70 = 0x194,
        [Description("NP71")]
        NP71 = 0x195,
        [Description("NP72")]
        NP72 = 0x196,
        [Description("NP80")]
        NP80 = 0x197,
        [Description("NQ0500")]
        NQ0500 = 0x198,
        [Description("NQ3281B")]
        NQ3281B = 0x199,
        [Description("NQx2x80xx")]
        NQx2x80xx = 0x19A,
        [Description("NR3")]
        NR3 = 0x19B,
        [Description("NR4")]
        NR4 = 0x19C,
        [Description("NS15")]
        NS15 = 0x19D,
        [Description("NS8")]
        NS8 = 0x19E,
        [Description("NT0")]
        NT0 = 0x19F,
        [Description("NT1")]
        NT1 = 0x1A0,
        [Description("NTXIC")]
        NTXIC = 0x1A1,
        [Description("NU3")]
        NU3 = 0x1A2,
        [Description("NU4")]
        NU4 = 0x1A3,
        [Description("NU5")]
        NU5 = 0x1A4,
        [Description("NU8")]
        NU8 = 0x1A5,
        [Description("NU8V2")]
        NU8V2 = 0x1A6,
        [Description("NU9")]
        NU9 = 0x1A7,
        [Description("NV010")]
        NV010 = 0x1A8,
        /// <summary>
        /// Pinned back into the NX step: NX11 to NX3 take 0xA2 to 0xAF, right after NX1EF at 0xA1.
        /// </summary>
        [Description("NX11")]
        NX11 = 0xA2,
        [Description("NX11Series")]
        NX11Series = 0xA3,
        [Description("NX12")]
        NX12 = 0xA4,
        [Description("NX12F")]
        NX12F = 0xA5,
        [Description("NX13")]
        NX13 = 0xA6,
        [Description("NX13FM6")]
        NX13FM6 = 0xA7,
        [Description("NX1B")]
        NX1B = 0xA8,
        [Description("NX1EF_MICRONS")]
        NX1EF_MICRONS = 0xA9,
        [Description("NX1F")]
        NX1F = 0xAA,
        [Description("NX1S")]
        NX1S = 0xAB,
        [Description("NX1_Family")]
        NX1_Family = 0xAC,
        [Description("NX1_MICRONS")]
        NX1_MICRONS = 0xAD,
        [Description("NX2400")]
        NX2400 = 0xAE,
        [Description("NX3")]
        NX3 = 0xAF,
        /// <summary>
        /// Returns to the fresh count at 0x1A9, one past NV010.
        /// </summary>
        [Description("NX7")]
        NX7 = 0x1A9,
        [Description("NXP")]
        NXP = 0x1AA,
        [Description("NXP_NQFC99XX")]
        NXP_NQFC99XX = 0x1AB,
        /// <summary>
        /// Same value 0x10 and the same description "NY1" as NY1A. Since both names share the
        /// number, a value-to-name lookup for 0x10 may give either name, but either reads as "NY1".
        /// </summary>
        [Description("NY1")]
        NY1 = NY1A,
        /// <summary>
        /// NY14U to NY1_ASICS take 0x12 to 0x15, Quaneno1 and Quaneno1EF take 0x16 and 0x17, and
        /// NY1S takes 0x18. All of them sit in the 0x10 step after NY1A.
        /// </summary>
        [Description("NY14U")]
        NY14U = 0x12,
        [Description("NY16")]
        NY16 = 0x13,
        [Description("NY160")]
        NY160 = 0x14,
        [Description("NY1_ASICS")]
        NY1_ASICS = 0x15,
        /// <summary>
        /// Restates NY2A, 0x20, with the same description text.
        /// </summary>
        [Description("NY2")]
        NY2 = NY2A,
        /// <summary>
        /// NY20 to NY2_ASICS fill 0x22 to 0x2B.
        /// </summary>
        [Description("NY20")]
        NY20 = 0x22,
        [Description("NY21")]
        NY21 = 0x23,
        [Description("NY2LB")]
        NY2LB = 0x24,
        [Description("NY2LC")]
        NY2LC = 0x25,
        [Description("NY2LF")]
        NY2LF = 0x26,
        [Description("NY2PB")]
        NY2PB = 0x27,
        [Description("NY2PC")]
        NY2PC = 0x28,
        [Description("NY2PD")]
        NY2PD = 0x29,
        [Description("NY2YL")]
        NY2YL = 0x2A,
        [Description("NY2_ASICS")]
        NY2_ASICS = 0x2B,
        /// <summary>
        /// Pinned just past the implicit NY3B–NY3W run (0x31–0x34), so NY3 to NY3MA_MASK take 0x35
        /// to 0x3F without colliding. NY3 is not an alias of NY3A.
        /// </summary>
        [Description("NY3")]
        NY3 = 0x35,
        [Description("NY31")]
        NY31 = 0x36,
        [Description("NY32")]
        NY32 = 0x37,
        [Description("NY33")]
        NY33 = 0x38,
        [Description("NY34")]
        NY34 = 0x39,
        [Description("NY37")]
        NY37 = 0x3A,
        [Description("NY3B_ASICS")]
        NY3B_ASICS = 0x3B,
        [Description("NY3C")]
        NY3C = 0x3C,
        [Description("NY3L2")]
        NY3L2 = 0x3D,
        [Description("NY3MA")]
        NY3MA = 0x3E,
        [Description("NY3MA_MASK")]
        NY3MA_MASK = 0x3F,
        /// <summary>
        /// NY3MA_MASK used 0x3F, which fills the 0x30 step, so the remaining NY3 names return to
        /// the fresh count at 0x1AC.
        /// </summary>
        [Description("NY3M_ASICS")]
        NY3M_ASICS = 0x1AC,
        [Description("NY3P")]
        NY3P = 0x1AD,
        [Description("NY3P02S_NY5P02Series")]
        NY3P02S_NY5P02Series = 0x1AE,
        [Description("NY3P03S_NY5P03Series")]
        NY3P03S_NY5P03Series = 0x1AF,
        [Description("NY3PA")]
        NY3PA = 0x1B0,
        [Description("NY3PB")]
        NY3PB = 0x1B1,
        [Description("NY3P_ASICS")]
        NY3P_ASICS = 0x1B2,
        /// <summary>
        /// A bare alias of NY3PB (0x1B1) with no description. Its name differs from NY3PB only in
        /// case, and C# names are case-sensitive.
        /// </summary>
        NY3Pb = NY3PB,
        [Description("NY3TA")]
        NY3TA = 0x1B3,
        [Description("NY3WA_MASK")]
        NY3WA_MASK = 0x1B4,
        [Description("NY3W_ASICS")]
        NY3W_ASICS = 0x1B5,
        [Description("NY3_ASICS")]
        NY3_ASICS = 0x1B6,
        /// <summary>
        /// Restates NY4A, 0x40, with the same text "NY4". The NY4 names after it are pinned at 0x43
        /// to 0x4E, clear of IxbeZoVirtual's 0x41.
        /// </summary>
        [Description("NY4")]
        NY4 = NY4A,
        [Description("NY40")]
        NY40 = 0x43,
        [Description("NY41")]
        NY41 = 0x44,
        [Description("NY42")]
        NY42 = 0x45,
        [Description("NY47")]
        NY47 = 0x46,
        [Description("NY4B016E")]
        NY4B016E = 0x47,
        [Description("NY4P")]
        NY4P = 0x48,
        [Description("NY4PLUSCODE")]
        NY4PLUSCODE = 0x49,
        [Description("NY4Plus")]
        NY4Plus = 0x4A,
        [Description("NY4Plus_E812L")]
        NY4Plus_E812L = 0x4B,
        [Description("NY4SE")]
        NY4SE = 0x4C,
        [Description("NY4_MICRONS")]
        NY4_MICRONS = 0x4D,
        [Description("NY4pl")]
        NY4pl = 0x4E,
        /// <summary>
        /// Restates NY5A, 0x50. The NY5 names after it are pinned at 0x53 to 0x5F, past IxbeZo at
        /// 0x51.
        /// </summary>
        [Description("NY5")]
        NY5 = NY5A,
        [Description("NY50")]
        NY50 = 0x53,
        [Description("NY511")]
        NY511 = 0x54,
        [Description("NY51M")]
        NY51M = 0x55,
        [Description("NY55APN")]
        NY55APN = 0x56,
        [Description("NY5B")]
        NY5B = 0x57,
        [Description("NY5B_MICRONS")]
        NY5B_MICRONS = 0x58,
        [Description("NY5C_MICRONS")]
        NY5C_MICRONS = 0x59,
        [Description("NY5D")]
        NY5D = 0x5A,
        [Description("NY5N")]
        NY5N = 0x5B,
        [Description("NY5P")]
        NY5P = 0x5C,
        [Description("NY5P00")]
        NY5P00 = 0x5D,
        [Description("NY5Q")]
        NY5Q = 0x5E,
        [Description("NY5RP")]
        NY5RP = 0x5F,
        /// <summary>
        /// NY5RP took 0x5F, which fills the 0x50 step, so the remaining NY5 names return to the
        /// fresh count at 0x1B7.
        /// </summary>
        [Description("NY5T0xx")]
        NY5T0xx = 0x1B7,
        [Description("NY5_MICRONS")]
        NY5_MICRONS = 0x1B8,
        [Description("NY5_NC")]
        NY5_NC = 0x1B9,
        [Description("NY5_NoSound")]
        NY5_NoSound = 0x1BA,
        [Description("NY5_PLUS")]
        NY5_PLUS = 0x1BB,
        /// <summary>
        /// A bare alias of NY5_PLUS, 0x1BB, with no description of its own.
        /// </summary>
        NY5_Plus = NY5_PLUS,
        [Description("NY5_Plus_Virtual")]
        NY5_Plus_Virtual = 0x1BC,
        [Description("NY5_SLIM")]
        NY5_SLIM = 0x1BD,
        /// <summary>
        /// Alias of NY5P, 0x5C, differing from it only in case.
        /// </summary>
        NY5p = NY5P,
        /// <summary>
        /// Restates NY6A, 0x60. The NY6 names after it are pinned at 0x62 to 0x6F.
        /// </summary>
        [Description("NY6")]
        NY6 = NY6A,
        [Description("NY6000")]
        NY6000 = 0x62,
        [Description("NY61X")]
        NY61X = 0x63,
        [Description("NY64")]
        NY64 = 0x64,
        [Description("NY6A0")]
        NY6A0 = 0x65,
        [Description("NY6AX")]
        NY6AX = 0x66,
        [Description("NY6B")]
        NY6B = 0x67,
        [Description("NY6B0")]
        NY6B0 = 0x68,
        [Description("NY6B7X")]
        NY6B7X = 0x69,
        [Description("NY6BX")]
        NY6BX = 0x6A,
        [Description("NY6BXX")]
        NY6BXX = 0x6B,
        [Description("NY6CX")]
        NY6CX = 0x6C,
        [Description("NY6HK")]
        NY6HK = 0x6D,
        [Description("NY6HS")]
        NY6HS = 0x6E,
        [Description("NY6S")]
        NY6S = 0x6F,
        /// <summary>
        /// NY6S took 0x6F, the last free value in the 0x60 step, so NY6S2 and the names after it
        /// continue at 0x1BE.
        /// </summary>
        [Description("NY6S2")]
        NY6S2 = 0x1BE,
        [Description("NY6T0xx")]
        NY6T0xx = 0x1BF,
        [Description("NY6X")]
        NY6X = 0x1C0,
        [Description("NY6_MICRONS")]
        NY6_MICRONS = 0x1C1,
        /// <summary>
        /// NY7P to NY7x take 0x71 to 0x78, right after NY7A at 0x70. No member is named plain NY7.
        /// </summary>
        [Description("NY7P")]
        NY7P = 0x71,
        [Description("NY7Plus")]
        NY7Plus = 0x72,
        [Description("NY7Q")]
        NY7Q = 0x73,
        [Description("NY7T")]
        NY7T = 0x74,
        [Description("NY7T85A1")]
        NY7T85A1 = 0x75,
        [Description("NY7V")]
        NY7V = 0x76,
        [Description("NY7V2")]
        NY7V2 = 0x77,
        [Description("NY7x")]
        NY7x = 0x78,
        /// <summary>
        /// Not an alias of NY8A. It has its own value 0x89 but the same description "NY8" as NY8A
        /// (0x80), so the description text alone does not single out one member.
        /// </summary>
        [Description("NY8")]
        NY8 = 0x89,
        [Description("NY80")]
        NY80 = 0x8A,
        [Description("NY84AX")]
        NY84AX = 0x8B,
        [Description("NY84BX_NY86BX")]
        NY84BX_NY86BX = 0x8C,
        [Description("NY84L")]
        NY84L = 0x8D,
        [Description("NY8A054A")]
        NY8A054A = 0x8E,
        [Description("NY8A088D")]
        NY8A088D = 0x8F,
        /// <summary>
        /// NY8A054A and NY8A088D took 0x8E and 0x8F, the last values below NY9UA's 0x90. The
        /// remaining NY8 names therefore continue at 0x1C2.
        /// </summary>
        [Description("NY8A2Series")]
        NY8A2Series = 0x1C2,
        [Description("NY8AE")]
        NY8AE = 0x1C3,
        [Description("NY8AP")]
        NY8AP = 0x1C4,
        [Description("NY8A_MASKROM")]
        NY8A_MASKROM = 0x1C5,
        [Description("NY8A_OTP")]
        NY8A_OTP = 0x1C6,
        [Description("NY8B")]
        NY8B = 0x1C7,
        [Description("NY8B062")]
        NY8B062 = 0x1C8,
        [Description("NY8B062D")]
        NY8B062D = 0x1C9,
        [Description("NY8B062x")]
        NY8B062x = 0x1CA,
        [Description("NY8B083x")]
        NY8B083x = 0x1CB,
        [Description("NY8B08xx")]
        NY8B08xx = 0x1CC,
        [Description("NY8B092K")]
        NY8B092K = 0x1CD,
        [Description("NY8B3Series")]
        NY8B3Series = 0x1CE,
        [Description("NY8B_MICRONS")]
        NY8B_MICRONS = 0x1CF,
        [Description("NY8B_QFN48")]
        NY8B_QFN48 = 0x1D0,
        [Description("NY8B_X")]
        NY8B_X = 0x1D1,
        [Description("NY8C")]
        NY8C = 0x1D2,
        [Description("NY8E")]
        NY8E = 0x1D3,
        [Description("NY8N")]
        NY8N = 0x1D4,
        [Description("NY8OTPB")]
        NY8OTPB = 0x1D5,
        [Description("NY8OTPP")]
        NY8OTPP = 0x1D6,
        [Description("NY8P304_NY8P305")]
        NY8P304_NY8P305 = 0x1D7,
        [Description("NY8S")]
        NY8S = 0x1D8,
        [Description("NY8T_VT002")]
        NY8T_VT002 = 0x1D9,
        [Description("NY8_MICRONS")]
        NY8_MICRONS = 0x1DA,
        /// <summary>
        /// NY9 to NY9S take 0x93 to 0x9B, past NY9UB at 0x92.
        /// </summary>
        [Description("NY9")]
        NY9 = 0x93,
        [Description("NY92")]
        NY92 = 0x94,
        [Description("NY9A")]
        NY9A = 0x95,
        [Description("NY9ERESET")]
        NY9ERESET = 0x96,
        [Description("NY9F")]
        NY9F = 0x97,
        [Description("NY9L")]
        NY9L = 0x98,
        [Description("NY9P")]
        NY9P = 0x99,
        [Description("NY9R_MICRONS")]
        NY9R_MICRONS = 0x9A,
        [Description("NY9S")]
        NY9S = 0x9B,
        /// <summary>
        /// Restates NY9TA, 0x91. Ny9T and NY9t both chain through here to the same value.
        /// </summary>
        [Description("NY9T")]
        NY9T = NY9TA,
        /// <summary>
        /// NY9T2, NY9T_B and NY9T_C use 0x9D to 0x9F, at the top of the 0x90 step.
        /// </summary>
        [Description("NY9T2")]
        NY9T2 = 0x9D,
        [Description("NY9T_B")]
        NY9T_B = 0x9E,
        [Description("NY9T_C")]
        NY9T_C = 0x9F,
        [Description("NY9T_MICRONS")]
        NY9T_MICRONS = 0x1DB,
        /// <summary>
        /// Restates NY9UA, 0x90, with the same text "NY9U".
        /// </summary>
        [Description("NY9U")]
        NY9U = NY9UA,
        /// <summary>
        /// Also 0x90. NY9U_B on the next line is 0x92 through NY9UB.
        /// </summary>
        NY9U_A = NY9UA,
        /// <summary>
        /// 0x92, taken from NY9UB rather than counted on from NY9U_A.
        /// </summary>
        NY9U_B = NY9UB,
        [Description("NY9U_MICRONS")]
        NY9U_MICRONS = 0x1DD,
        [Description("NY9U_P")]
        NY9U_P = 0x1DE,
        [Description("NY9_M037")]
        NY9_M037 = 0x1DF,
        [Description("NY9_M101")]
        NY9_M101 = 0x1E0,
        [Description("NY9_M103")]
        NY9_M103 = 0x1E1,
        [Description("NY9_U_ICE")]
        NY9_U_ICE = 0x1E2,
        /// <summary>
        /// Chains NY9T → NY9TA → 0x91.
        /// </summary>
        NY9t = NY9T,
        [Description("NYBM_B92")]
        NYBM_B92 = 0x1E3,
        [Description("NYBM_S40")]
        NYBM_S40 = 0x1E4,
        [Description("NYBT_LE")]
        NYBT_LE = 0x1E5,
        [Description("NYCore_E2")]
        NYCore_E2 = 0x1E6,
        [Description("NYCore_WP")]
        NYCore_WP = 0x1E7,
        [Description("NYH")]
        NYH = 0x1E8,
        [Description("NYIAP")]
        NYIAP = 0x1E9,
        [Description("NYIF60000")]
        NYIF60000 = 0x1EA,
        [Description("NYIS60000")]
        NYIS60000 = 0x1EB,
        [Description("NYLink")]
        NYLink = 0x1EC,
        [Description("NYLink_WP")]
        NYLink_WP = 0x1ED,
        [Description("NYMIX3X")]
        NYMIX3X = 0x1EE,
        [Description("NYOCEAN")]
        NYOCEAN = 0x1EF,
        [Description("NYS")]
        NYS = 0x1F0,
        [Description("Nd5p")]
        Nd5p = 0x1F1,
        [Description("Nd6")]
        Nd6 = 0x1F2,
        [Description("Nd7")]
        Nd7 = 0x1F3,
        [Description("Non")]
        Non = 0x1F4,
        /// <summary>
        /// Restates NONE, 0x18A. It is not Non (0x1F4), which is a separate member.
        /// </summary>
        None = NONE,
        [Description("NotSet")]
        NotSet = 0x1F5,
        [Description("Nuc122Pdn")]
        Nuc122Pdn = 0x1F6,
        [Description("Numbat")]
        Numbat = 0x1F7,
        /// <summary>
        /// 0xA0. NBxB1008 above points here.
        /// </summary>
        Nx1 = NX1,
        [Description("Nx1A")]
        Nx1A = 0x1F8,
        /// <summary>
        /// 0xA1, the same as NX1EF.
        /// </summary>
        Nx1EF = NX1EF,
        [Description("Nx1Or2")]
        Nx1Or2 = 0x1F9,
        /// <summary>
        /// Also 0xA1. It differs from Nx1EF only in letter case.
        /// </summary>
        Nx1ef = NX1EF,
        /// <summary>
        /// Restates NX3, 0xAF.
        /// </summary>
        Nx3 = NX3,
        /// <summary>
        /// Chains NY1 → NY1A → 0x10.
        /// </summary>
        Ny1 = NY1,
        Ny2A = NY2A,
        /// <summary>
        /// Ny3 here and Ny_3 further down restate NY3, 0x35, not NY3A's 0x30.
        /// </summary>
        Ny3 = NY3,
        /// <summary>
        /// Restates the implicit NY3B, 0x31.
        /// </summary>
        Ny3B = NY3B,
        Ny4 = NY4,
        Ny4A = NY4A,
        /// <summary>
        /// 0x40, like Ny4 and Ny4A. Ny4Bit4_Plus on the next line takes IxbeZoVirtual's 0x41.
        /// </summary>
        Ny4Bit4 = NY4A,
        /// <summary>
        /// 0x41, declared without a description.
        /// </summary>
        Ny4Bit4_Plus = IxbeZoVirtual,
        Ny5 = NY5,
        Ny5A = NY5A,
        /// <summary>
        /// 0x50, like Ny5 and Ny5A.
        /// </summary>
        Ny5Bit4 = NY5A,
        /// <summary>
        /// IxbeZo's implicit 0x51.
        /// </summary>
        Ny5Bit4_Plus = IxbeZo,
        /// <summary>
        /// 0x5A. NBxE0904 refers here.
        /// </summary>
        Ny5d = NY5D,
        [Description("Ny5x20")]
        Ny5x20 = 0x1FD,
        /// <summary>
        /// Chains NY6 → NY6A → 0x60.
        /// </summary>
        Ny6 = NY6,
        Ny6A = NY6A,
        /// <summary>
        /// 0x70, one of several names for NY7A.
        /// </summary>
        Ny7A = NY7A,
        Ny7Bit4 = NY7A,
        /// <summary>
        /// 0x1D2, the fresh value NY8C took, not a value in the core 0x80 step.
        /// </summary>
        Ny8C = NY8C,
        [Description("Ny8CLite")]
        Ny8CLite = 0x1FE,
        [Description("Ny8Si")]
        Ny8Si = 0x1FF,
        [Description("Ny8b009")]
        Ny8b009 = 0x200,
        [Description("Ny8b020")]
        Ny8b020 = 0x201,
        /// <summary>
        /// Restates NY9T, which is NY9TA's 0x91.
        /// </summary>
        Ny9T = NY9T,
        /// <summary>
        /// The implicit 0x92 of NY9UB.
        /// </summary>
        Ny9UB = NY9UB,
        [Description("NySpi")]
        NySpi = 0x202,
        /// <summary>
        /// 0x35 through NY3, the same as Ny3.
        /// </summary>
        Ny_3 = NY3,
        [Description("Ny_45AB")]
        Ny_45AB = 0x203,
        [Description("Ny_45EG")]
        Ny_45EG = 0x204,
        [Description("OS7016Lite")]
        OS7016Lite = 0x205,
        [Description("OTP4KX16")]
        OTP4KX16 = 0x206,
        [Description("OTPROM")]
        OTPROM = 0x207,
        [Description("PAST_NY3_OTP")]
        PAST_NY3_OTP = 0x208,
        [Description("Pe453")]
        Pe453 = 0x209,
        [Description("Pe460")]
        Pe460 = 0x20A,
        [Description("Pe460a")]
        Pe460a = 0x20B,
        [Description("Pe470")]
        Pe470 = 0x20C,
        [Description("Pf262")]
        Pf262 = 0x20D,
        [Description("Pf467")]
        Pf467 = 0x20E,
        [Description("Pf467b")]
        Pf467b = 0x20F,
        [Description("Pf467c")]
        Pf467c = 0x210,
        [Description("Pf467d")]
        Pf467d = 0x211,
        [Description("Pf470")]
        Pf470 = 0x212,
        [Description("QCI14")]
        QCI14 = 0x213,
        [Description("QDC221XT")]
        QDC221XT = 0x214,
        [Description("QUANENO_CHIP_NYCS3X")]
        QUANENO_CHIP_NYCS3X = 0x215,
        [Description("QUANENO_ChipNone")]
        QUANENO_ChipNone = 0x216,
        [Description("Quaneno1")]
        Quaneno1 = 0x16,
        [Description("Quaneno1EF")]
        Quaneno1EF = 0x17,
        [Description("Quaneno3")]
        Quaneno3 = 0x217,
        [Description("Quaneno3_4")]
        Quaneno3_4 = 0x218,
        [Description("QuanenoK")]
        QuanenoK = 0x219,
        [Description("QuanenoKDB7")]
        QuanenoKDB7 = 0x21A,
        [Description("Quaneno_PA")]
        Quaneno_PA = 0x21B,
        [Description("ROMPack")]
        ROMPack = 0x21C,
        [Description("RX3")]
        RX3 = 0x21D,
        [Description("RYQ232")]
        RYQ232 = 0x21E,
        [Description("RYQ235")]
        RYQ235 = 0x21F,
        [Description("RYQ269")]
        RYQ269 = 0x220,
        [Description("SONSEMI503")]
        SONSEMI503 = 0x221,
        [Description("SONSEMI504")]
        SONSEMI504 = 0x222,
        [Description("SONSEMI505")]
        SONSEMI505 = 0x223,
        [Description("SP1H")]
        SP1H = 0x224,
        [Description("SPIFlash")]
        SPIFlash = 0x225,
        [Description("SPI_DEVICE")]
        SPI_DEVICE = 0x226,
        /// <summary>
        /// SPI_FLASH here and SpiFlash further down restate SPIFlash's 0x225. None of the three
        /// equals SPI (0xE0).
        /// </summary>
        SPI_FLASH = SPIFlash,
        [Description("SPL120")]
        SPL120 = 0x227,
        [Description("SP_OTP")]
        SP_OTP = 0x228,
        [Description("Sits")]
        Sits = 0x229,
        SpiFlash = SPIFlash,
        [Description("Sunplus_CI")]
        Sunplus_CI = 0x22A,
        [Description("TASTYK")]
        TASTYK = 0x22B,
        [Description("TASTYKM")]
        TASTYKM = 0x22C,
        [Description("TELTENIX_MICRONS")]
        TELTENIX_MICRONS = 0x22D,
        [Description("TXX")]
        TXX = 0x22E,
        [Description("Talkon")]
        Talkon = 0x22F,
        [Description("Tasty")]
        Tasty = 0x230,
        /// <summary>
        /// Restates TELTENIX, 0x83.
        /// </summary>
        TelteNix = TELTENIX,
        [Description("Tnb")]
        Tnb = 0x231,
        [Description("Tspoon2")]
        Tspoon2 = 0x232,
        [Description("UNA")]
        UNA = 0x233,
        /// <summary>
        /// UNKNOW, Unknow and Unknown all restate UNKNOWN, 0xFF.
        /// </summary>
        UNKNOW = UNKNOWN,
        [Description("UP_8")]
        UP_8 = 0x234,
        [Description("Undefined")]
        Undefined = 0x235,
        Unknow = UNKNOWN,
        Unknown = UNKNOWN,
        [Description("Unsupported")]
        Unsupported = 0x236,
        /// <summary>
        /// An alias, not a new value: 0x70, with the same description text as NY7A. VALRATRA0 and
        /// the VALRATRA names after it take fresh values.
        /// </summary>
        [Description("VALRATRA")]
        VALRATRA = NY7A,
        [Description("VALRATRA0")]
        VALRATRA0 = 0x238,
        [Description("VALRATRA6B42")]
        VALRATRA6B42 = 0x239,
        [Description("VALRATRA6B52")]
        VALRATRA6B52 = 0x23A,
        [Description("VALRATRA_MICRONS")]
        VALRATRA_MICRONS = 0x23B,
        [Description("VALRATRA_X")]
        VALRATRA_X = 0x23C,
        /// <summary>
        /// Chains VALRATRA → NY7A → 0x70.
        /// </summary>
        Valratra = VALRATRA,
        [Description("WA")]
        WA = 0x23D,
        [Description("X1")]
        X1 = 0x23E,
        [Description("Y5Plus")]
        Y5Plus = 0x23F,
        [Description("YMR550")]
        YMR550 = 0x240,
        [Description("YMZ224")]
        YMZ224 = 0x241,
        [Description("__16BIT")]
        __16BIT = 0x242,
        [Description("有錯誤")]
        有錯誤 = 0x243,
        [Description("PIC110")]
        PIC110 = 0x244,
        [Description("PIC110E")]
        PIC110E = 0x245,
        [Description("VG4202_V4002G_V4002GLX")]
        VG4202_V4002G_V4002GLX = 0x246,
        [Description("MicronNAND")]
        MicronNAND = 0x247,
        [Description("NamiPro")]
        NamiPro = 0x248,
        [Description("NamiPro_RAM_310")]
        NamiPro_RAM_310 = 0x249,
        [Description("XC35")]
        XC35 = 0x24A,
        [Description("XC62")]
        XC62 = 0x24B,
        [Description("Cypress")]
        Cypress = 0x24C,
        [Description("EM78F6xxN")]
        EM78F6xxN = 0x24D,
        [Description("LegacyNy")]
        LegacyNy = 0x24E,
        /// <summary>
        /// Pinned back into the 0x10 step, after Quaneno1EF at 0x17.
        /// </summary>
        [Description("NY1S")]
        NY1S = 0x18,
        [Description("NY8500")]
        NY8500 = 0x24F,
        [Description("Ny")]
        Ny = 0x250,
        [Description("A6")]
        A6 = 0x251,
        [Description("NX11TransparentUI")]
        NX11TransparentUI = 0x252,
        [Description("N56")]
        N56 = 0x253,
        [Description("N76")]
        N76 = 0x254,
        [Description("NY6E48E03J5S16_21024")]
        NY6E48E03J5S16_21024 = 0x255,
        [Description("ny9t64")]
        ny9t64 = 0x256,
        [Description("NY9D")]
        NY9D = 0x257,
        [Description("NY8B061F")]
        NY8B061F = 0x258,
        [Description("NY13K")]
        NY13K = 0x259,
        [Description("MN101E")]
        MN101E = 0x25A,
        [Description("MN101C")]
        MN101C = 0x25B,
        [Description("MN103")]
        MN103 = 0x25C,
        [Description("M32R")]
        M32R = 0x25D,
        [Description("NX100")]
        NX100 = 0x25E,
        [Description("MN102HL")]
        MN102HL = 0x25F,
        [Description("MN102L")]
        MN102L = 0x260,
        [Description("MN10200")]
        MN10200 = 0x261,
        [Description("MN10300")]
        MN10300 = 0x262,
        [Description("MN103S")]
        MN103S = 0x263,
        [Description("MN103S2")]
        MN103S2 = 0x264,
        [Description("MN103SCore")]
        MN103SCore = 0x265,
        /// <summary>
        /// 0x266 is the highest ChipFamily value in use.
        /// </summary>
        [Description("NY5PS")]
        NY5PS = 0x266
    }

    /// <summary>
    ///     ASIC series
    /// </summary>
    public enum ChipSeries
    {
        /// <summary>
        /// Every ChipSeries member has an explicit value or restates another member, so declaration
        /// order never changes a number. Core values follow a 0xN000 layout: the NY1 block starts
        /// at 0x1000, NY2 at 0x2000, and so on to NX1 at 0xA000 and the SPI members at 0xE000. The
        /// low bits number the members inside each block.
        /// </summary>
        NY1AA = 0x1000,
        NY1BA = 0x1001,
        NY1AB = 0x1002,
        NY1BB = 0x1003,
        NY1CA = 0x1004,
        /// <summary>
        /// 0x2000. AA restates it further down, and NY2AA1 and NY2BA1 continue the block at 0x2004
        /// and 0x2005.
        /// </summary>
        NY2AA = 0x2000,
        /// <summary>
        /// Declared between NY2AA and NY2BA but numbered after NY2DA (0x2003); position in the list
        /// and value are independent here.
        /// </summary>
        NY2AA1 = 0x2004,
        NY2BA = 0x2001,
        NY2BA1 = 0x2005,
        NY2CA = 0x2002,
        NY2DA = 0x2003,
        /// <summary>
        /// The core NY3 run covers 0x3000 to 0x301A in no strict declaration order; for example,
        /// NY3AD1 is 0x3017 and NY3PD is 0x3016. The extra NY3 names continue from 0x301B.
        /// </summary>
        NY3AA = 0x3000,
        NY3BA = 0x3001,
        NY3CA = 0x3002,
        NY3DA = 0x3003,
        NY3AB = 0x3004,
        NY3BB = 0x3005,
        NY3CB = 0x3006,
        NY3DB = 0x3007,
        NY3AC = 0x3008,
        NY3AD = 0x3009,
        NY3AE = 0x300A,
        /// <summary>
        /// Numbered after NY3PD (0x3016), although listed here.
        /// </summary>
        NY3AD1 = 0x3017,
        NY3AE1 = 0x3018,
        NY3BC = 0x300B,
        NY3BD_VIRTUAL_BODY = 0x3014,
        NY3BD = 0x3015,
        NY3LA = 0x300D,
        NY3MA = 0x300E,
        NY3MB = 0x3013,
        NY3WA_BIT4 = 0x300F,
        NY3WA_BIT5 = 0x3010,
        NY3CC = 0x3011,
        NY3DC = 0x3012,
        NY3PD = 0x3016,
        NY3PE_BIT4 = 0x3019,
        NY3PE_BIT5 = 0x301A,

        /// <summary>
        /// The core NY4 run uses 0x4000 to 0x4005 and 0x4007, and the extra NY4 names continue from
        /// 0x4008.
        /// </summary>
        NY4AA = 0x4000,
        NY4BA = 0x4001,
        NY4AB = 0x4002,
        NY4BB = 0x4003,
        NY4BC = 0x4004,
        /// <summary>
        /// Sits in the 0x4000 block beside the NY4 members. Quaneno4_NY4AA_NY4AB_MTP restates
        /// 0x4005 further down.
        /// </summary>
        NY5QA_VIRTUAL_BODY = 0x4005,
        NY4PC = 0x4007,

        /// <summary>
        /// The core NY5 members use 0x5000 to 0x500B, and NY5DA to NY5FA open a second run at
        /// 0x5100.
        /// </summary>
        NY5AA = 0x5000,
        NY5BA = 0x5001,
        NY5CA = 0x5002,
        NY5CA_2 = 0x5003,
        NY5AB = 0x5004,
        NY5AC = 0x500A,
        NY5BB = 0x5005,
        NY5BC = 0x500B,
        NY5CB = 0x5006,
        NY5CB_2 = 0x5007,
        NY5CC = 0x5008,
        NY5PJ = 0x5009,
        /// <summary>
        /// The extra NY5 names continue this second run from 0x5103.
        /// </summary>
        NY5DA = 0x5100,
        NY5EA = 0x5101,
        NY5FA = 0x5102,

        NY6AA = 0x6000,
        NY6BA = 0x6001,
        NY6CA = 0x6002,
        NY6PA = 0x6003,
        NY7AA = 0x7000,
        NY7BA = 0x7001,
        NY7CA = 0x7002,

        /// <summary>
        /// The NY8 core members are grouped by letter but numbered as assigned. For example, NY8BA
        /// is 0x8001, NY8CA 0x8002, NY8LA 0x8003 and NY8AB 0x8004, so only the value matters when
        /// comparing.
        /// </summary>
        NY8AA = 0x8000,
        NY8AB = 0x8004,
        NY8AC = 0x8005,
        NY8AD = 0x8006,
        NY8AE = 0x8008,
        NY8AF = 0x8009,
        NY8AG = 0x800D,
        NY8AH = 0x8014,
        NY8AED = 0x800C,
        NY8AEE = 0x8013,
        NY8AEF = 0x8015,
        NY8BA = 0x8001,
        NY8BB = 0x800B,
        NY8BD = 0x8007,
        NY8BE = 0x8012,
        NY8BF = 0x8018,
        NY8BEA = 0x8017,
        NY8BED = 0x8011,
        NY8BEF = 0x8016,
        NY8BMA = 0x800E,
        NY8BMD = 0x8010,
        NY8CA = 0x8002,
        NY8EA = 0x800A,
        NY8_FIRST_NORMAL = 0x801E,
        NY8_FIRST_ADC = 0x801F,
        NY8_SECOND_NORMAL = 0x8020,
        NY8_SECOND_ADC = 0x8021,

        /// <summary>
        /// The second NY8 run starts at 0x8100, but NY8TMD holds 0x8100 although it is listed after
        /// NY8TMA.
        /// </summary>
        NY8TMA = 0x8103,
        NY8TMD = 0x8100,
        NY8TEA = 0x8101,
        NY8TEB = 0x8102,
        NY8_FIRST_TOUCH = 0x8104,
        NY8_SECOND_TOUCH = 0x8105,

        NY8LA = 0x8003,
        NY8LPA = 0x800F,
        /// <summary>
        /// Shares its name, not its value, with ChipFamily.NY8F9 (0x82). The two enums are separate
        /// types, so casting between them carries the number (0x8200), which names no ChipFamily
        /// member.
        /// </summary>
        NY8F9 = 0x8200,

        NY9TA = 0x9000,
        NY9TB = 0x9003,
        NY9TS02A = 0x9006,
        NY9UA = 0x9001,
        /// <summary>
        /// Pinned at 0x901A and 0x901B (with V3_Series), above the extra NY9 names that end at
        /// 0x9010.
        /// </summary>
        V1_Series = 0x901A,
        V3_Series = 0x901B,
        NY9UB = 0x9002,
        NY9US01A = 0x9007,
        NY9UP01A = 0x9004,
        NY9UP02A = 0x9008,
        NY9UP08A = 0x9005,

        /// <summary>
        /// Shares its name with ChipFamily.NX1 (0xA0), but the values differ.
        /// </summary>
        NX1 = 0xA000,
        NX1EF = 0xA001,

        /// <summary>
        /// The SPI members take 0xE000 to 0xE004. Their names do not tie them to the NY6 or
        /// VALRATRA series values.
        /// </summary>
        SPI_VALRATRA = 0xE000,
        SPI_NY6 = 0xE001,
        SPI_NX1 = 0xE002,
        SPI_TELTENIX = 0xE003,
        SPI_IxbeZo = 0xE004,

        /// <summary>
        /// The only member at 0, so a ChipSeries left at its default reads as UNKNOWN. Unknow,
        /// Unknown and NA restate it.
        /// </summary>
        UNKNOWN = 0,
        /// <summary>
        /// Listed after UNKNOWN but numbered in the NY7 block at 0x7003.
        /// </summary>
        NY7BB = 0x7003,

        // Names the tools use: one that respells or restates a member above shares its value.
        AA = NY2AA,
        /// <summary>
        /// Extra names outside the 0xN000 blocks count up from 0x10001, above every block value.
        /// Other extra names are numbered inside a block, e.g. NY1A at 0x1005, right after NY1CA's
        /// 0x1004.
        /// </summary>
        AquesTalk101_V6 = 0x10001,
        AquesTalk101_V6SPI = 0x10002,
        AquesTalk103_V6 = 0x10003,
        AquesTalk103_V6SPI = 0x10004,
        AquesTalk10_V6 = 0x10005,
        AquesTalk10_V6SPI = 0x10006,
        AquesTalk10_V7 = 0x10007,
        AquesTalk10_V7SPI = 0x10008,
        AquesTalk21_V5PLUS = 0x10009,
        AquesTalk21_V6PLUS = 0x1000A,
        AquesTalk21_V7PLUS = 0x1000B,
        AquesTalk22_V7SPI = 0x1000C,
        AquesTalk23_V5PLUS = 0x1000D,
        AquesTalk23_V6 = 0x1000E,
        AquesTalk23_V7 = 0x1000F,
        AquesTalk25_V5PLUS = 0x10010,
        AquesTalk25_V6PLUS = 0x10011,
        AquesTalk25_V6SPI = 0x10012,
        AquesTalk25_V7PLUS = 0x10013,
        AquesTalk25_V7SPI = 0x10014,
        AquesTalk26_V7SPI = 0x10015,
        AquesTalk322_V7SPI = 0x10016,
        AquesTalk33_V8SPI = 0x10017,
        AquesTalk34_V8SPI = 0x10018,
        AquesTalk351_V8SPI = 0x10019,
        AquesTalk352_V8SPI = 0x1001A,
        AquesTalk353_V7SPI = 0x1001B,
        AquesTalk353_V8SPI = 0x1001C,
        AquesTalk5200_V6SPI = 0x1001D,
        AquesTalk5300_V6SPI = 0x1001E,
        AquesTalk6000_V6 = 0x1001F,
        AquesTalk6000_V6SPI = 0x10020,
        AquesTalk6100_V6 = 0x10021,
        AquesTalk6100_V6SPI = 0x10022,
        AquesTalk6200_V6 = 0x10023,
        AquesTalk6200_V6SPI = 0x10024,
        AquesTalk7000_V6 = 0x10025,
        AquesTalk7000_V6SPI = 0x10026,
        AquesTalk7100_V6 = 0x10027,
        AquesTalk7100_V6SPI = 0x10028,
        AquesTalk7200_V6 = 0x10029,
        AquesTalk7200_V6SPI = 0x1002A,
        AquesTalk7300_V6 = 0x1002B,
        AquesTalk7300_V6SPI = 0x1002C,
        AquesTalk8300_V6 = 0x1002D,
        AquesTalk8300_V6SPI = 0x1002E,
        AquesTalk9000_V6SPI = 0x1002F,
        AquesTalk90_V6 = 0x10030,
        AquesTalk90_V6SPI = 0x10031,
        AquesTalk9100_V6SPI = 0x10032,
        AquesTalk9200_V6SPI = 0x10033,
        AquesTalk9300_V6SPI = 0x10034,
        AquesTalkInnocentNoHuman_V8 = 0x10035,
        AquesTalkInnocent_SPI = 0x10036,
        AquesTalkInnocent_V6 = 0x10037,
        AquesTalkInnocent_V8 = 0x10038,
        AquesTalkJr_V5 = 0x10039,
        AquesTalkPico_V5 = 0x1003A,
        AquesTalkPico_V6 = 0x1003B,
        AquesTalkTiny_V6SPI = 0x1003C,
        BA45F406 = 0x1003D,
        BA45F46X = 0x1003E,
        BA45F56X = 0x1003F,
        /// <summary>
        /// Has its own value 0x10040, unlike AA and CA, which restate NY2AA and NY2CA.
        /// </summary>
        BB = 0x10040,
        CA45 = 0x10041,
        CS_N25QSeries = 0x10042,
        CS_N32Series = 0x10043,
        CWM8833 = 0x10044,
        CWM8835 = 0x10045,
        CWM8836 = 0x10046,
        Daltaza3 = 0x10047,
        Daltaza3_Plus = 0x10048,
        Daltaza3_Plus_Lite = 0x10049,
        DaltazaNAND = 0x1004A,
        DaltazaNANDBCH = 0x1004B,
        EM78P257KP = 0x1004C,
        Empty = 0x1004D,
        GD25Q40C = 0x1004E,
        Hk40 = 0x1004F,
        IxbeZo = 0x10050,
        IxbeZoB = 0x10051,
        LAPIS_ML621 = 0x10052,
        LAPIS_SERIES = 0x10053,
        LC87F5BC8A = 0x10054,
        M4S_EX = 0x10055,
        M4_EX = 0x10056,
        MC_EX = 0x10057,
        MD = 0x10058,
        ML6201 = 0x10059,
        ML6202 = 0x1005A,
        MicronNAND = 0x1005B,
        N300D = 0x1005C,
        N300E = 0x1005D,
        N300L = 0x1005E,
        N300M = 0x1005F,
        N300W4 = 0x10060,
        N300W5 = 0x10061,
        N400S = 0x10062,
        N500A = 0x10063,
        N500B = 0x10064,
        N500M = 0x10065,
        N500MA = 0x10066,
        N600M = 0x10067,
        N700A = 0x10068,
        N700M = 0x10069,
        N700R = 0x1006A,
        N79F615 = 0x1006B,
        N79F764_SD = 0x1006C,
        N79F764_SM = 0x1006D,
        N79F765 = 0x1006E,
        N900A = 0x1006F,
        N900MA = 0x10070,
        NA1CF_TypeS = 0x10071,
        NA2C051 = 0x10072,
        NA2C052 = 0x10073,
        NA2C054 = 0x10074,
        NA3_EX = 0x10075,
        NA51C_TypeS = 0x10076,
        NA51_EX = 0x10077,
        NA52C = 0x10078,
        NA52_EX = 0x10079,
        NA53_EX = 0x1007A,
        NA5S_EX = 0x1007B,
        NA5_EX = 0x1007C,
        NA8C052F_TypeS = 0x1007D,
        NA_EX = 0x1007E,
        NCF26H = 0x1007F,
        NF52_EX = 0x10080,
        NF53_EX = 0x10081,
        NF5_EX = 0x10082,
        NF_EX = 0x10083,
        /// <summary>
        /// 0x10084, separate from UNKNOWN (0). None restates it, so a test for UNKNOWN does not
        /// match NONE.
        /// </summary>
        NONE = 0x10084,
        NQ0010 = 0x10085,
        NQ0020 = 0x10086,
        NQ0030 = 0x10087,
        NQ0501 = 0x10088,
        NQ0701 = 0x10089,
        NS1P051A = 0x1008A,
        NS1P051B = 0x1008B,
        NS1P051C = 0x1008C,
        NS1P051D = 0x1008D,
        NS1P051E = 0x1008E,
        NS1P051F = 0x1008F,
        NS1P051G = 0x10090,
        NS2P051A = 0x10091,
        NS2P051B = 0x10092,
        NS2P051C = 0x10093,
        NS2P051D = 0x10094,
        NS2P051E = 0x10095,
        NS51P_SD22 = 0x10096,
        NS51P_SD23 = 0x10097,
        NS51P_SM23 = 0x10098,
        NS51P_TypeSD = 0x10099,
        NS51P_TypeSM = 0x1009A,
        NS53A = 0x1009B,
        NS53B = 0x1009C,
        NS53C = 0x1009D,
        NS8P051B = 0x1009E,
        NS8P051D = 0x1009F,
        NT110 = 0x100A0,
        NVT68x = 0x100A1,
        /// <summary>
        /// The extra NX names continue from NX1EF (0xA001) up to NX_INVALID at 0xA013.
        /// </summary>
        NX1001A = 0xA002,
        NX1A = 0xA003,
        NX1A08 = 0xA004,
        NX1A26A4 = 0xA005,
        NX1A26AA = 0xA006,
        NX1E = 0xA007,
        NX1OTP = 0xA008,
        NX1P051 = 0xA009,
        NX1P352 = 0xA00A,
        NX1P354 = 0xA00B,
        NX1P356 = 0xA00C,
        NX1P358 = 0xA00D,
        NX1S = 0xA00E,
        NX1_DATA = 0xA00F,
        /// <summary>
        /// Restates NX1EF, 0xA001.
        /// </summary>
        NX1_EF = NX1EF,
        NX1_SPI = 0xA010,
        NX2Series = 0xA011,
        NX500 = 0xA012,
        NX_INVALID = 0xA013,
        /// <summary>
        /// ChipSeries.NY1A (0x1005) and ChipFamily.NY1A (0x10) share only the name.
        /// </summary>
        NY1A = 0x1005,
        NY1A051 = 0x1006,
        NY1A051B = 0x1007,
        NY1AP = 0x1008,
        NY1B = 0x1009,
        NY1BP = 0x100A,
        NY1C = 0x100B,
        NY1D = 0x100C,
        NY1E = 0x100D,
        NY1EGZ = 0x100E,
        NY1T = 0x100F,
        NY1TA = 0x1010,
        NY1TB = 0x1011,
        NY1TD = 0x1012,
        NY1_DATA = 0x1013,
        NY22V_ABL02 = 0x2006,
        NY22V_ABL02P = 0x2007,
        NY22V_ACL02 = 0x2008,
        NY22V_ACL02P = 0x2009,
        NY22V_BBL02 = 0x200A,
        NY22V_BBL02P = 0x200B,
        NY22V_CBL02 = 0x200C,
        NY22V_CBL02P = 0x200D,
        NY22V_DBL02 = 0x200E,
        NY22V_DBL02P = 0x200F,
        NY22V_LAL02 = 0x2010,
        NY2311A = 0x2011,
        NY2311H = 0x2012,
        NY23V5_D_DBL02P = 0x2013,
        NY2410A = 0x2014,
        NY2410H = 0x2015,
        NY2511G = 0x2016,
        NY2511S = 0x2017,
        NY2511Y = 0x2018,
        NY2A = 0x2019,
        NY2B = 0x201A,
        NY2C = 0x201B,
        NY2D = 0x201C,
        NY2E = 0x201D,
        NY2E015 = 0x201E,
        NY2F = 0x201F,
        NY2TA = 0x2020,
        NY2TB = 0x2021,
        NY2_ADC_Only = 0x2022,
        NY2_DAC_Only = 0x2023,
        NY2_Regular = 0x2024,
        /// <summary>
        /// 0x301B, the first extra value past the core NY3 run. It is not an alias of any core
        /// member.
        /// </summary>
        NY3 = 0x301B,
        NY300 = 0x301C,
        NY31_LA = 0x301D,
        NY3AB_O = 0x301E,
        NY3AE_O = 0x301F,
        NY3AmbDB = 0x3020,
        NY3B = 0x3021,
        NY3B021D = 0x3022,
        NY3BM = 0x3023,
        NY3BS = 0x3024,
        NY3C = 0x3025,
        NY3C3 = 0x3026,
        NY3CP = 0x3027,
        NY3CPS = 0x3028,
        NY3D = 0x3029,
        NY3F = 0x302A,
        NY3FC = 0x302B,
        NY3I = 0x302C,
        NY3IC = 0x302D,
        NY3M = 0x302E,
        NY3MC = 0x302F,
        NY3N = 0x3030,
        NY3P = 0x3031,
        NY3P041 = 0x3032,
        NY3P043 = 0x3033,
        NY3P1L2 = 0x3034,
        NY3P2 = 0x3035,
        NY3P2L1 = 0x3036,
        NY3P2L3 = 0x3037,
        NY3P3 = 0x3038,
        NY3P3L1 = 0x3039,
        NY3P3L2 = 0x303A,
        NY3P3L3 = 0x303B,
        NY3P3L4 = 0x303C,
        NY3P3L5 = 0x303D,
        NY3P4 = 0x303E,
        NY3P4L3 = 0x303F,
        NY3P4L4 = 0x3040,
        NY3P5 = 0x3041,
        NY3P5L3 = 0x3042,
        NY3P6 = 0x3043,
        NY3P7 = 0x3044,
        NY3P8L4 = 0x3045,
        NY3P9 = 0x3046,
        NY3PA = 0x3047,
        NY3PB = 0x3048,
        NY3PC = 0x3049,
        NY3PE = 0x304A,
        NY3PE5 = 0x304B,
        NY3PE6 = 0x304C,
        NY3PS = 0x304D,
        NY3PxxxB = 0x304E,
        NY3PxxxD = 0x304F,
        NY3PxxxDx = 0x3050,
        NY3PxxxE = 0x3051,
        NY3PxxxEF = 0x3052,
        NY3R = 0x3053,
        NY3RN010A = 0x3054,
        NY3RN010P = 0x3055,
        NY3S = 0x3056,
        NY3T = 0x3057,
        NY3US_DACOnly = 0x3058,
        NY3US_Regular = 0x3059,
        NY3US_RegularOtherOptimizer = 0x305A,
        NY3W = 0x305B,
        NY3WA = 0x305C,
        NY3WA4Bit = 0x305D,
        NY3WA5Bit = 0x305E,
        NY3WA_O = 0x305F,
        NY3WB = 0x3060,
        NY3WC = 0x3061,
        NY3WD = 0x3062,
        NY3WE = 0x3063,
        NY3WP = 0x3064,
        NY3_A511x = 0x3065,
        NY3_A511x_546x = 0x3066,
        NY3_A521x = 0x3067,
        NY3_A531x = 0x3068,
        NY3_A531x_513x_516x_517x_518x_519x_521x = 0x3069,
        NY3_A531x_546x = 0x306A,
        /// <summary>
        /// Restates NY3AA, 0x3000. NY3_AA_1 to NY3_AA_3 take the fresh values 0x306B to 0x306D.
        /// </summary>
        NY3_AA = NY3AA,
        NY3_AA_1 = 0x306B,
        NY3_AA_2 = 0x306C,
        NY3_AA_3 = 0x306D,
        NY3_AB = NY3AB,
        NY3_AB_1 = 0x306E,
        NY3_AB_2 = 0x306F,
        NY3_ADC = 0x3070,
        NY3_AXXXB = 0x3071,
        NY3_B151x = 0x3072,
        NY3_B152x_153x_154x_155x = 0x3073,
        NY3_BB = NY3BB,
        NY3_BB_1 = 0x3074,
        NY3_BB_2 = 0x3075,
        NY3_BXXXB = 0x3076,
        NY3_C141x = 0x3077,
        NY3_CB = NY3CB,
        NY3_CB_1 = 0x3078,
        NY3_CB_2 = 0x3079,
        NY3_CB_3 = 0x307A,
        NY3_CXXXB = 0x307B,
        NY3_D151x = 0x307C,
        NY3_DAC_Original = 0x307D,
        NY3_DB = NY3DB,
        NY3_DB_1 = 0x307E,
        NY3_DB_2 = 0x307F,
        NY3_DXXXB = 0x3080,
        NY3_LXXXA = 0x3081,
        NY3_Original = 0x3082,
        NY3_PE = NY3PE,
        NY4 = 0x4008,
        NY42 = 0x4009,
        NY4A = 0x400A,
        NY4AMB = 0x400B,
        NY4AU = 0x400C,
        NY4B = 0x400D,
        NY4BU = 0x400E,
        NY4C = 0x400F,
        NY4CU = 0x4010,
        NY4D = 0x4011,
        NY4E = 0x4012,
        NY4F = 0x4013,
        NY4P = 0x4014,
        NY4PE = 0x4015,
        NY4PF = 0x4016,
        NY4PJ = 0x4017,
        NY4PP = 0x4018,
        NY4_6390_A = 0x4019,
        NY4_A = NY4A,
        NY4_AH = 0x401A,
        NY4_AL = 0x401B,
        NY4_AR = 0x401C,
        NY4_L3 = 0x401D,
        /// <summary>
        /// 0x5103, the first extra value after NY5FA's 0x5102.
        /// </summary>
        NY5 = 0x5103,
        NY51A = 0x5104,
        NY51B = 0x5105,
        NY51B08 = 0x5106,
        NY51B_TypeS = 0x5107,
        NY5A = 0x5108,
        NY5AS = 0x5109,
        NY5AU = 0x510A,
        NY5B = 0x510B,
        NY5BS = 0x510C,
        NY5BU = 0x510D,
        NY5C = 0x510E,
        NY5C2 = 0x510F,
        NY5CU = 0x5110,
        NY5CU2 = 0x5111,
        NY5D = 0x5112,
        NY5H = 0x5113,
        NY5P = 0x5114,
        NY5PC = 0x5115,
        NY5PD = 0x5116,
        NY5PE = 0x5117,
        NY5PF = 0x5118,
        NY5PG = 0x5119,
        NY5PH = 0x511A,
        NY5PK = 0x511B,
        NY5PM = 0x511C,
        NY5PN = 0x511D,
        NY5PO = 0x511E,
        NY5PP = 0x511F,
        NY5PT = 0x5120,
        NY5S = 0x5121,
        NY5S2 = 0x5122,
        NY5_A = NY5A,
        NY5_APlus = 0x5123,
        NY5_APlus_05 = 0x5124,
        NY5_APlus_20X = 0x5125,
        NY5_APlus_AX = 0x5126,
        NY5_A_1 = 0x5127,
        NY5_A_10 = 0x5128,
        NY5_A_11 = 0x5129,
        NY5_A_2 = 0x512A,
        NY5_A_3 = 0x512B,
        NY5_A_4 = 0x512C,
        NY5_A_5 = 0x512D,
        NY5_A_6 = 0x512E,
        NY5_A_7 = 0x512F,
        NY5_A_8 = 0x5130,
        NY5_A_9 = 0x5131,
        NY5_N111x = 0x5132,
        NY5_N121x = 0x5133,
        NY5_N131x_NY3_A531x_513x_516x_517x_518x_519x_521x = 0x5134,
        NY5_N141x = 0x5135,
        NY5_N151x = 0x5136,
        NY5_N161x = 0x5137,
        NY5_N171x = 0x5138,
        NY5p_virtual = 0x5139,
        NY6 = 0x6004,
        NY60 = 0x6005,
        NY65 = 0x6006,
        NY65A = 0x6007,
        NY6P016 = 0x6008,
        NY6P022 = 0x6009,
        NY6P11 = 0x600A,
        NY6P511 = 0x600B,
        NY6S = 0x600C,
        NY6S231 = 0x600D,
        NY6_A = 0x600E,
        NY6_ANocons = 0x600F,
        NY6_APure = 0x6010,
        NY6_APurePlus = 0x6011,
        NY7A = 0x7004,
        NY7B = 0x7005,
        NY7C = 0x7006,
        NY7C010 = 0x7007,
        NY7D = 0x7008,
        NY7ET1 = 0x7009,
        NY7P = 0x700A,
        NY7P010 = 0x700B,
        NY7P05 = 0x700C,
        NY7P15 = 0x700D,
        NY7P25 = 0x700E,
        NY7PA = 0x700F,
        NY7PB = 0x7010,
        NY7S = 0x7011,
        NY7S351 = 0x7012,
        NY7TA = 0x7013,
        NY7V = 0x7014,
        /// <summary>
        /// The extra NY8 names start at 0x8201, one past NY8F9 at 0x8200, and run to 0x8230 at
        /// NY8T.
        /// </summary>
        NY8 = 0x8201,
        NY8A = 0x8202,
        NY8A002D = 0x8203,
        NY8A002F = 0x8204,
        NY8A004D = 0x8205,
        NY8A004F = 0x8206,
        NY8A008D = 0x8207,
        NY8A008F = 0x8208,
        NY8A016 = 0x8209,
        NY8A016A = 0x820A,
        NY8A016AU = 0x820B,
        NY8A016B = 0x820C,
        NY8A016BA = 0x820D,
        NY8A016BAU = 0x820E,
        NY8A016D = 0x820F,
        NY8A016E = 0x8210,
        NY8A024C = 0x8211,
        NY8A024CU = 0x8212,
        NY8A024E = 0x8213,
        NY8A032A = 0x8214,
        NY8A032AU = 0x8215,
        NY8A032D = 0x8216,
        NY8A032E = 0x8217,
        NY8A051B = 0x8218,
        NY8A051C = 0x8219,
        NY8A051D = 0x821A,
        NY8A051H = 0x821B,
        NY8A051H_TypeS = 0x821C,
        NY8A05AAndNY8A05DAndF = 0x821D,
        NY8A05B = 0x821E,
        NY8A05EToG = 0x821F,
        NY8B = 0x8220,
        NY8B034A_TQFP = 0x8221,
        NY8B044A_TQFP = 0x8222,
        NY8B044_MLF20 = 0x8223,
        NY8B045_MLF20 = 0x8224,
        NY8B046A_TQFP = 0x8225,
        NY8B047A_TQFP = 0x8226,
        NY8B051H = 0x8227,
        NY8B062B = 0x8228,
        NY8C = 0x8229,
        NY8D = 0x822A,
        NY8E = 0x822B,
        NY8F = 0x822C,
        NY8LS = 0x822D,
        NY8P = 0x822E,
        NY8PP = 0x822F,
        NY8T = 0x8230,
        /// <summary>
        /// 0x9009, one past NY9UP02A's 0x9008.
        /// </summary>
        NY9 = 0x9009,
        NY9U = 0x900A,
        NY9UP01 = 0x900B,
        NY9UP02 = 0x900C,
        NY9UP02B = 0x900D,
        NY9US01 = 0x900E,
        NYD_BA = 0x100A2,
        NYD_CA = 0x100A3,
        NYD_DA = 0x100A4,
        NYD_H_BBL02P = 0x100A5,
        NYN_AA = 0x100A6,
        NYN_ABL02P = 0x100A7,
        NYN_ACL02P = 0x100A8,
        NYN_BAT_CBL02P = 0x100A9,
        NYN_CBL02P = 0x100AA,
        NYN_PEBL02P = 0x100AB,
        NYT = 0x100AC,
        NY_6X = 0x100AD,
        NY_I_4 = 0x100AE,
        NY_RBoard_3_C = 0x100AF,
        NY_Tool_3_E = 0x100B0,
        NYxx3aa = 0x3083,
        NYxx3ab = 0x3084,
        NYxx3bb = 0x3085,
        NYxx3cb = 0x3086,
        NYxx3cs = 0x3087,
        NYxx3db = 0x3088,
        NYxx3la = 0x3089,
        NYxx3pe = 0x308A,
        /// <summary>
        /// Restates NONE, 0x10084.
        /// </summary>
        None = NONE,
        NorriTec = 0x100B1,
        /// <summary>
        /// Not an alias of NY1A: it has its own value 0x1014. Ny1AA, Ny1B and the others below
        /// restate existing members.
        /// </summary>
        Ny1 = 0x1014,
        Ny1AA = NY1AA,
        Ny1AAsip = 0x1015,
        Ny1B = NY1B,
        Ny1BA = NY1BA,
        Ny1BAsip = 0x1016,
        Ny1BAsiptw = 0x1017,
        Ny1BSoftProtect = 0x1018,
        Ny1C = NY1C,
        Ny1D = NY1D,
        /// <summary>
        /// NY2 further down restates this member, so ChipSeries.NY2 is also 0x2025.
        /// </summary>
        Ny2 = 0x2025,
        Ny2A = NY2A,
        Ny2Asip = 0x2026,
        Ny2B = NY2B,
        Ny2Bsip = 0x2027,
        Ny2C = NY2C,
        Ny2D = NY2D,
        Ny2p2048k = 0x2028,
        Ny3AA = NY3AA,
        Ny3AB = NY3AB,
        Ny3AB_DpoUsb = 0x308B,
        Ny3ABsi = 0x308C,
        Ny3AC = NY3AC,
        Ny3ACsi = 0x308D,
        Ny3ACsiln = 0x308E,
        Ny3AD = NY3AD,
        Ny3BA = NY3BA,
        Ny3BB = NY3BB,
        Ny3BB_DpoUsb = 0x308F,
        Ny3BBsi = 0x3090,
        Ny3BC = NY3BC,
        Ny3BCsi = 0x3091,
        Ny3BD = NY3BD,
        Ny3BM = NY3BM,
        Ny3CA = NY3CA,
        Ny3CB = NY3CB,
        Ny3CB_DpoUsb = 0x3092,
        Ny3DA = NY3DA,
        Ny3DB = NY3DB,
        Ny3DB_DpoUsb = 0x3093,
        Ny3DD = 0x3094,
        Ny3K = 0x3095,
        Ny3MA = NY3MA,
        Ny3MD = 0x3096,
        Ny3PB = NY3PB,
        Ny3PD = NY3PD,
        Ny3PE = NY3PE,
        Ny3WA = NY3WA,
        Ny6 = NY6,
        Ny6V018A = 0x6012,
        Ny6V018AH = 0x6013,
        Ny6V024A = 0x6014,
        Ny6Xk = 0x6015,
        NY6M5x = 0x601A,
        Ny7A = NY7A,
        Ny7Aln = 0x7015,
        Ny7E = 0x7016,
        Ny9TS02A = NY9TS02A,
        Ny9TU01A = 0x900F,
        Ny9U = NY9U,
        Ny9UA = NY9UA,
        Ny9UB = NY9UB,
        Ny9UP = 0x9010,
        Ny9UP02 = NY9UP02,
        OTP_EX = 0x100B2,
        OT_EX = 0x100B3,
        Q1Light = 0x100B4,
        Q2Light = 0x100B5,
        QM = 0x100B6,
        QMAX = 0x100B7,
        QMAXLITE = 0x100B8,
        QMOTOR = 0x100B9,
        // Names the bin readers (050 ReaderFactory) use: one that stands for a series the writers name
        // otherwise shares that series' value, so a bin that is written finds its reader.
        Quaneno1 = 0x1019,
        Quaneno10V_NY1AA = 0x101A,
        Quaneno10V_NY2AA = 0x101B,
        Quaneno1A = 0x101C,
        Quaneno1ApeiosPlus = 0x101D,
        Quaneno1B = 0x101E,
        Quaneno1C = 0x101F,
        Quaneno2 = 0x2029,
        Quaneno2B = 0x202A,
        Quaneno2B_1 = 0x202B,
        Quaneno2C = 0x202C,
        Quaneno2CA = 0x202D,
        Quaneno2CD = 0x202E,
        Quaneno2D = 0x202F,
        Quaneno30V_NY1BA = 0x3097,
        Quaneno30V_NY2BA = 0x3098,
        Quaneno3A = 0x3099,
        Quaneno3AACQA = 0x309A,
        Quaneno3AB = 0x309B,
        Quaneno3AB_1 = 0x309C,
        Quaneno3AC = 0x309D,
        Quaneno3AC_1 = 0x309E,
        Quaneno3B = 0x309F,
        Quaneno3BB = 0x30A0,
        Quaneno3BBCQA1 = 0x30A1,
        Quaneno3BB_1 = 0x30A2,
        Quaneno3BP20 = 0x30A3,
        Quaneno3BP20_2 = 0x30A4,
        Quaneno3C = 0x30A5,
        Quaneno3CB = 0x30A6,
        Quaneno3CBCQC = 0x30A7,
        Quaneno3CB_1 = 0x30A8,
        Quaneno3C_1 = 0x30A9,
        Quaneno3D = 0x30AA,
        Quaneno3DB = 0x30AB,
        Quaneno3DB_1 = 0x30AC,
        Quaneno3GB = 0x30AD,
        Quaneno3L = 0x30AE,
        Quaneno3LPD = 0x30AF,
        Quaneno3MA = 0x30B0,
        Quaneno3MAAA1 = 0x30B1,
        Quaneno3MA_1 = 0x30B2,
        Quaneno3WA = 0x30B3,
        /// <summary>
        /// Each name in this group resolves to an existing NY4 value. _2 → NY4BA 0x4001, _3 → NY4AB
        /// 0x4002, _4 → NY4BB 0x4003, _5 → NY4BC 0x4004, _8 → NY4PC 0x4007, and _MTP → 0x4005.
        /// </summary>
        Quaneno4_NY4AA_NY4AB = NY4AA,
        Quaneno4_NY4AA_NY4AB_2 = NY4BA,
        Quaneno4_NY4AA_NY4AB_3 = NY4AB,
        Quaneno4_NY4AA_NY4AB_4 = NY4BB,
        Quaneno4_NY4AA_NY4AB_5 = NY4BC,
        Quaneno4_NY4AA_NY4AB_8 = NY4PC,
        Quaneno4_NY4AA_NY4AB_MTP = NY5QA_VIRTUAL_BODY,
        /// <summary>
        /// The numeric suffixes do not follow value order. _2 is NY5BA 0x5001, while _10 is NY5PJ
        /// 0x5009, _11 is NY5AC 0x500A and _12 is NY5BC 0x500B.
        /// </summary>
        Quaneno5_NY5AA = NY5AA,
        Quaneno5_NY5AA_10 = NY5PJ,
        Quaneno5_NY5AA_11 = NY5AC,
        Quaneno5_NY5AA_12 = NY5BC,
        Quaneno5_NY5AA_2 = NY5BA,
        Quaneno5_NY5AA_3 = NY5CA,
        Quaneno5_NY5AA_4 = NY5CA_2,
        Quaneno5_NY5AA_5 = NY5AB,
        Quaneno5_NY5AA_6 = NY5BB,
        Quaneno5_NY5AA_7 = NY5CB,
        Quaneno5_NY5AA_8 = NY5CB_2,
        Quaneno5_NY5AA_9 = NY5CC,
        /// <summary>
        /// NY5DA's 0x5100. _IC_2 is 0x5101 and _MTP is 0x5102.
        /// </summary>
        Quaneno5_NY5BA_IC = NY5DA,
        Quaneno5_NY5BA_IC_2 = NY5EA,
        Quaneno5_NY5BA_MTP = NY5FA,
        Quaneno6_NY6_NY6BA = NY6AA,
        Quaneno6_NY6_NY6BA_2 = NY6BA,
        Quaneno6_NY6_NY6BA_3 = NY6CA,
        Quaneno6_NY6_NY6BA_4 = NY6PA,
        Quaneno7_VALRATRA_NY7BA = NY7AA,
        Quaneno7_VALRATRA_NY7BA_2 = NY7BA,
        Quaneno7_VALRATRA_NY7BA_3 = NY7CA,
        Quaneno8A = 0x8231,
        Quaneno8B = 0x8232,
        Quaneno8BB = 0x8233,
        Quaneno8BBA = 0x8234,
        Quaneno8F9 = 0x8235,
        Quaneno8L = 0x8236,
        Quaneno8LSPI = 0x8237,
        Quaneno8T = 0x8238,
        Quaneno8T2 = 0x8239,
        /// <summary>
        /// 0x9000. Quaneno9T2 and Quaneno9T3 follow as 0x9003 and 0x9006.
        /// </summary>
        Quaneno9 = NY9TA,
        Quaneno9T2 = NY9TB,
        Quaneno9T3 = NY9TS02A,
        Quaneno9U = NY9UA,
        Quaneno9U05 = NY9US01A,
        Quaneno9U2 = NY9UB,
        Quaneno9_NY9UP02A = NY9UP02A,
        Quaneno9_NY9U_NY9UP08A = NY9UP08A,
        /// <summary>
        /// NY9UP01A's 0x9004.
        /// </summary>
        Quaneno9_NY9U_NY9U_2 = NY9UP01A,
        QuanenoSPI = 0x100BA,
        /// <summary>
        /// Inside ChipSeries, an unqualified NY6 names ChipSeries.NY6, 0x6004. It does not mean
        /// SPI_NY6 (0xE001) or ChipFamily.NY6.
        /// </summary>
        QuanenoSPI1 = NY6,
        /// <summary>
        /// Resolves in the same way to ChipSeries.VALRATRA, 0x100DF, which is declared further
        /// down. It is not SPI_VALRATRA (0xE000).
        /// </summary>
        QuanenoSPI1A = VALRATRA,
        /// <summary>
        /// NY8LA's 0x8003.
        /// </summary>
        QuanenoSPI2 = NY8LA,
        /// <summary>
        /// NX1_SPI's 0xA010.
        /// </summary>
        QuanenoSPI3 = NX1_SPI,
        QuanenoSPLS301N02 = 0x100BF,
        QuanenoVoice2C = 0x100C0,
        QuanenoVoice2D = 0x100C1,
        /// <summary>
        /// Restates NX1, 0xA000, and QuanenoX1EF on the next line restates NX1EF, 0xA001.
        /// </summary>
        QuanenoX1 = NX1,
        QuanenoX1EF = NX1EF,
        /// <summary>
        /// 0x1F40 is 8000 in decimal. It lies in the 0x1000–0x1FFF range of the NY1 block, well
        /// above that block's highest other value, Quaneno1C at 0x101F.
        /// </summary>
        Quaneno_8000 = 0x1F40,
        SC92F73x1ABC = 0x100C2,
        SC92F73x1BH_TypeS = 0x100C3,
        SC92F73x2ABC = 0x100C4,
        SC92F73x2BC = 0x100C5,
        Series1 = 0x100C6,
        Spi50M = 0x100C7,
        Spi55K = 0x100C8,
        Spi58M = 0x100C9,
        Spi70N = 0x100CA,
        SpiFlash = 0x100CB,
        T75 = 0x100CC,
        TELREVAN022 = 0x100CD,
        TELREVAN023 = 0x100CE,
        TELREVAN024 = 0x100CF,
        /// <summary>
        /// Sits in the 0x8200 run, unlike ChipFamily.TELTENIX at 0x83.
        /// </summary>
        TELTENIX = 0x823A,
        TELTENIX_DATA = 0x823B,
        TELTENIX_I = 0x823C,
        TELTENIX_IB = 0x823D,
        /// <summary>
        /// Listed among the T names but numbered last in the 0x8200 run, after NY8B08 at 0x8240.
        /// </summary>
        A072 = 0x8241,
        TINY = 0x100D0,
        TNY8A = 0x823E,
        TNY8B = 0x823F,
        TinywhaleE = 0x100D1,
        TinywhaleF = 0x100D2,
        UNAD_EX = 0x100D3,
        UNASL_EX = 0x100D4,
        UNAS_EX = 0x100D5,
        UNA_EX = 0x100D6,
        Unknow = UNKNOWN,
        Unknown = UNKNOWN,
        V3 = 0x100D7,
        V4X = 0x100D8,
        V5PX = 0x100D9,
        V5X = 0x100DA,
        V6X = 0x100DB,
        V7X = 0x100DC,
        V8LX = 0x100DD,
        VA1A1 = 0x100DE,
        /// <summary>
        /// A fresh value outside the 0x7000 block. QuanenoSPI1A above refers here.
        /// </summary>
        VALRATRA = 0x100DF,
        VALRATRA_AH = 0x100E0,
        VALRATRA_AL = 0x100E1,
        VALRATRA_AM = 0x100E2,
        VB2 = 0x100E3,
        VC1Z1 = 0x100E4,
        VC3Z = 0x100E5,
        VoiceText_SPI = 0x100E6,
        VoiceText_V5 = 0x100E7,
        VoiceText_V6 = 0x100E8,
        _SLC87AnW = 0x100E9,
        _SLC87AnX = 0x100EA,
        i_822NS_72NLS = 0x100EB,
        MDS128 = 0x100EC,
        NX = 0xA016,
        NY3AC15 = 0x30B4,
        NXP_4096 = 0xA017,
        /// <summary>
        /// Restates Ny2, 0x2025.
        /// </summary>
        NY2 = Ny2,
        NY2L8195X = 0x2030,
        Ny3B = NY3B,
        Ny3Bm = NY3BM,
        Ny3PBNp = 0x30B5,
        ROMTER = 0x100ED,
        VmusicIC_or_RIP = 0x100EE,
        M29KVIEW = 0x100EF,
        NX1HP = 0xA018,
        NY8B08 = 0x8240,
        SC88ProOrFR = 0x100F0,
        YMF825 = 0x100F1,
        ALL = 0x100F2,
        /// <summary>
        /// Another name for UNKNOWN, 0.
        /// </summary>
        NA = UNKNOWN,
        CA = NY2CA,
        NY2_DA = NY2DA,
        /// <summary>
        /// NY3BB's 0x3005. It is unrelated to the member BB (0x10040).
        /// </summary>
        BB_EV = NY3BB,
        NY3ACEV = NY3AC,
        NY3DBOTP = NY3DB,
        NY3MA2 = 0x30B6,
        NY3MA2_G2 = 0x30B7,
        NY3XE = 0x30B8,
        NY3B12303 = 0x30B9,
        NY3B12303D = 0x30BA,
        NY3PX = 0x30BB,
        NY3BX = 0x30BC,
        NY3CX = 0x30BD,
        NY3DX = 0x30BE,
        Series2 = 0x100F3,
        Q1008 = 0x100F4,
        QCI = 0x100F5,
        Lite = 0x100F6,
        /// <summary>
        /// 0x100F7 is the highest ChipSeries value in use.
        /// </summary>
        Isolated = 0x100F7
    };



    /// <summary>
    ///     ASIC Chip name, i.e A, B, C etc.
    /// </summary>
    public enum ChipRevision
    {
        /// <summary>
        /// Implicit count from A = 0: B is 1, C is 2 and so on to Z at 25, and UNKNOWN is 26. A
        /// ChipRevision left at its default is therefore A, not UNKNOWN.
        /// </summary>
        A = 0, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, UNKNOWN,

        // Names the tools use: one that respells or restates a member above shares its value.
        A01 = 27,
        A1 = 28,
        /// <summary>
        /// 29. Auto restates it.
        /// </summary>
        AUTO = 29,
        AV6 = 30,
        All = 31,
        Alpha = 32,
        Auto = AUTO,
        B0 = 33,
        Default = 34,
        /// <summary>
        /// 35, separate from UNKNOWN (26). None restates it.
        /// </summary>
        NONE = 35,
        NX500L_A2 = 36,
        None = NONE,
        OTPRev25 = 37,
        Other = 38,
        R1 = 39,
        /// <summary>
        /// 40, not the same number as A (0). RevA restates it, so a comparison against A does not
        /// match REV_A.
        /// </summary>
        REV_A = 40,
        RevA = REV_A,
        RevB = 41,
        RevC = 42,
        RevD = 43,
        /// <summary>
        /// Restates UNKNOWN, 26.
        /// </summary>
        Unknown = UNKNOWN,
        V0 = 44,
        V1 = 45,
        V2 = 46,
        V3 = 47,
        V4 = 48,
        V6 = 49,
        /// <summary>
        /// 50 is the highest ChipRevision value in use.
        /// </summary>
        _1E = 50
    }

    /// <summary>
    /// The first six members list the six orderings of R, G and B as 0 to 5 by implicit count. The
    /// underscore names restate those numbers.
    /// </summary>
    public enum ActionEncodingColorOrder
    {
        [Description("RGB")]
        RGB = 0,

        [Description("RBG")]
        RBG,

        [Description("GBR")]
        GBR,

        [Description("GRB")]
        GRB,

        [Description("BRG")]
        BRG,

        [Description("BGR")]
        BGR,

        // Names the tools use: one that respells or restates a member above shares its value.
        B_R_G = BRG,
        /// <summary>
        /// Has its own value 6 and is not an alias of RGB (0) or R_G_B, so a comparison against RGB
        /// does not catch it.
        /// </summary>
        [Description("ColorOrderRGB")]
        ColorOrderRGB = 6,
        /// <summary>
        /// 7, the highest value, with its own description.
        /// </summary>
        [Description("Default")]
        Default = 7,
        G_B_R = GBR,
        G_R_B = GRB,
        R_B_G = RBG,
        /// <summary>
        /// Restates RGB, 0.
        /// </summary>
        R_G_B = RGB
    }

    /// <summary>
    /// Each member has its own explicit value, from 0 to 15, with no aliases. Enum.Parse accepts
    /// member names such as SingleString, not description texts such as "Single-String" or "POV
    /// Pendulum".
    /// </summary>
    public enum ActionEncodingLEDStripFormat
    {
        [Description("Single-String")]
        SingleString = 0,

        [Description("Sync-Play")]
        SyncPlay = 1,

        [Description("Scrolling-Text")]
        ScrollingText = 2,

        [Description("POV Pendulum")]
        POVPendulum = 3,

        // Names the tools use: one that respells or restates a member above shares its value.
        [Description("DibColor")]
        DibColor = 4,
        [Description("Direct")]
        Direct = 5,
        [Description("FormatRS232")]
        FormatRS232 = 6,
        [Description("FormatSPI")]
        FormatSPI = 7,
        [Description("FormatUnknown")]
        FormatUnknown = 8,
        [Description("G24bppBitmapColor")]
        G24bppBitmapColor = 9,
        [Description("G8bppGrayScale")]
        G8bppGrayScale = 10,
        [Description("LED")]
        LED = 11,
        [Description("LEDStrip1")]
        LEDStrip1 = 12,
        [Description("LEDStrip2")]
        LEDStrip2 = 13,
        [Description("LEDStrip3")]
        LEDStrip3 = 14,
        [Description("Native")]
        Native = 15
    }

    /// <summary>
    /// Bit32 takes 1 by implicit count after Bit16 = 0. Unknown is -1, so a default-initialized
    /// value reads as Bit16, not Unknown.
    /// </summary>
    public enum CyberonVRType
    {
        Bit16 = 0,
        Bit32,
        Unknown = -1,

        // Names the tools use: one that respells or restates a member above shares its value.
        None = 2,
        Smart = 3
    }

    /// <summary>
    /// AutoJudge_4_Enforce_40 takes 1 by implicit count. Unknown is -1, so the default value is
    /// AutoJudge_0_5_Enforce_2, and NoAutoCalibration takes 2.
    /// </summary>
    public enum AutoCalibrationTime
    {
        AutoJudge_0_5_Enforce_2 = 0,
        AutoJudge_4_Enforce_40,
        Unknown = -1,

        // Names the tools use: one that respells or restates a member above shares its value.
        NoAutoCalibration = 2
    }

    /// <summary>
    /// All values are explicit. Unknown sits at -1, so the default value 0 reads as NoBigC.
    /// </summary>
    public enum BigCOption
    {
        NoBigC = 0,
        BigC = 1,
        GroupBigC = 2,
        Unknown = -1
    }

    /// <summary>
    /// OKY 0, TG 1 and IO 2 by implicit count. GPIO takes 3, and Io restates IO's 2.
    /// </summary>
    public enum AsicPortType
    {
        OKY = 0,
        TG,
        IO,

        // Names the tools use: one that respells or restates a member above shares its value.
        GPIO = 3,
        Io = IO
    }

    /// <summary>
    /// Input 0, Output 1 and InOut 2 by implicit count, then PinIO 3 and SwitchControl 4. InOut's
    /// display text "I/O" is not a name Enum.Parse would accept.
    /// </summary>
    public enum AsicPortModeType
    {
        [Description("Input")]
        Input = 0,
        [Description("Output")]
        Output,
        [Description("I/O")]
        InOut,

        // Names the tools use: one that respells or restates a member above shares its value.
        [Description("PinIO")]
        PinIO = 3,
        [Description("SwitchControl")]
        SwitchControl = 4
    }

    /// <summary>
    /// Unknown is 0, and NY4 to NX1 take 1 to 8 by implicit count; the extra names take 9 to 11.
    /// This NY1A is 11, unrelated to ChipFamily.NY1A (0x10) or ChipSeries.NY1A (0x1005).
    /// </summary>
    internal enum ChipGroup { Unknown = 0, NY4, NY5, NY6, VALRATRA, NY8A, TELTENIX, NY9, NX1,

        // Names the tools use: one that respells or restates a member above shares its value.
        C_2048by1536_20MHz = 9,
        Alita = 10,
        NY1A = 11
    }

    /// <summary>
    /// Starts at FIRST = 1 with no member at 0, so a ChipGeneration left at its default has no
    /// name. SECOND to FIFTH count 2 to 5.
    /// </summary>
    public enum ChipGeneration
    {
        FIRST = 1,
        SECOND,
        THIRD,
        FOURTH,
        FIFTH,

        // Names the tools use: one that respells or restates a member above shares its value.
        A = 6,
        AB = 7,
        APR = 8,
        B4 = 9,
        C = 10,
        EV = 11,
        /// <summary>
        /// Fifth and Fourth restate FIFTH (5) and FOURTH (4).
        /// </summary>
        Fifth = FIFTH,
        Fourth = FOURTH,
        G2 = 12,
        GCM3_EX = 13,
        GEN_1 = 14,
        GEN_2 = 15,
        Gen1 = GEN_1,
        Gen4 = 16,
        Gen5 = 17,
        Lapis = 18,
        LapisB = 19,
        MP3 = 20,
        NY16 = 21,
        NY3 = 22,
        NY3B = 23,
        NY3LowEnd = 24,
        NY3MD0x = 25,
        NY3PD0x = 26,
        NY3PE = 27,
        NY3UD0x = 28,
        NY4P = 29,
        NY5 = 30,
        NY8B = 31,
        NY9B_3 = 32,
        Na14 = 33,
        Ny3eV2 = 34,
        /// <summary>
        /// Restates NY4P, 29.
        /// </summary>
        Ny4p = NY4P,
        Ny8_16bit = 35,
        PA = 36,
        PAE = 37,
        RD = 38,
        TA = 39,
        _16bit = 40,
        _3 = 41
    }
}
