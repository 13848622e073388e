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
        /// The high nibble gives the family generation; variants of a family follow on from its
        /// base value. Values are matched by number, so changing one changes what a stored value
        /// means.
        /// </summary>
        [Description("NY1")]
        NY1A = 0x10,
        [Description("NY2")]
        NY2A = 0x20,
        [Description("NY3")]
        NY3A = 0x30,
        [Description("NY3(B)")]
        NY3B,
        [Description("NY3(L)")]
        NY3L,
        [Description("NY3(M)")]
        NY3M,
        [Description("NY3(W)")]
        NY3W,
        [Description("NY4")]
        NY4A = 0x40,
        /// <summary>
        /// This member is set to 0x41 by hand, so NY4A plus one already has a name.
        /// </summary>
        [Description("NY4+(EOL)")]
        IxbeZoVirtual = 0x41,

        [Description("NY5")]
        NY5A = 0x50,
        [Description("NY5+")]
        IxbeZo,
        [Description("NY6")]
        NY6A = 0x60,
        [Description("VALRATRA")]
        NY7A = 0x70,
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
        [Description("NY8F")]
        NY8F9 = 0x82,
        [Description("NY9U")]
        NY9UA = 0x90,
        [Description("NY9T")]
        NY9TA = 0x91,
        /// <summary>
        /// NY9UB follows NY9TA automatically and gets 0x92.
        /// </summary>
        [Description("NY9U(B)")]
        NY9UB,
        [Description("NX1")]
        NX1 = 0xA0,
        [Description("NX1EF")]
        NX1EF = 0xA1,
        [Description("SPI")]
        // it's not an ASIC
        SPI = 0xE0,
        [Description("Unknown")]
        UNKNOWN = 0xFF
    }

    /// <summary>
    ///     ASIC series
    /// </summary>
    public enum ChipSeries
    {
        /// <summary>
        /// The high byte follows the family value from ChipFamily; the low byte only tells members
        /// apart and is not in name order. A new value must not reuse one that is already taken.
        /// </summary>
        NY1AA = 0x1000,
        NY1BA = 0x1001,
        NY1AB = 0x1002,
        NY1BB = 0x1003,
        NY1CA = 0x1004,
        NY2AA = 0x2000,
        NY2AA1 = 0x2004,
        NY2BA = 0x2001,
        NY2BA1 = 0x2005,
        NY2CA = 0x2002,
        NY2DA = 0x2003,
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

        NY4AA = 0x4000,
        NY4BA = 0x4001,
        NY4AB = 0x4002,
        NY4BB = 0x4003,
        NY4BC = 0x4004,
        NY5QA_VIRTUAL_BODY = 0x4005,
        NY4PC = 0x4007,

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

        NY8TMA = 0x8103,
        NY8TMD = 0x8100,
        NY8TEA = 0x8101,
        NY8TEB = 0x8102,
        NY8_FIRST_TOUCH = 0x8104,
        NY8_SECOND_TOUCH = 0x8105,

        NY8LA = 0x8003,
        NY8LPA = 0x800F,
        NY8F9 = 0x8200,

        NY9TA = 0x9000,
        NY9TB = 0x9003,
        NY9TS02A = 0x9006,
        NY9UA = 0x9001,
        NY9UB = 0x9002,
        NY9US01A = 0x9007,
        NY9UP01A = 0x9004,
        NY9UP02A = 0x9008,
        NY9UP08A = 0x9005,

        NX1 = 0xA000,
        NX1EF = 0xA001,

        /// <summary>
        /// The SPI entries share the 0xE0 family byte, and the low byte tells apart the chip each
        /// one goes with.
        /// </summary>
        SPI_VALRATRA = 0xE000,
        SPI_NY6 = 0xE001,
        SPI_NX1 = 0xE002,
        SPI_TELTENIX = 0xE003,
        SPI_IxbeZo = 0xE004,

        /// <summary>
        /// UNKNOWN is 0, so a ChipSeries that was never set reads as UNKNOWN. This differs from
        /// ChipFamily, where UNKNOWN is 0xFF.
        /// </summary>
        UNKNOWN = 0,
        NY7BB = 0x7003
    };



    /// <summary>
    ///     ASIC Chip name, i.e A, B, C etc.
    /// </summary>
    public enum ChipRevision
    {
        /// <summary>
        /// The letters are numbered from 0, so A = 0 and Z = 25. UNKNOWN follows as 26.
        /// </summary>
        A = 0, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, UNKNOWN
    }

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
    }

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
    }

    public enum CyberonVRType
    {
        Bit16 = 0,
        Bit32,
        Unknown = -1
    }

    public enum AutoCalibrationTime
    {
        AutoJudge_0_5_Enforce_2 = 0,
        AutoJudge_4_Enforce_40,
        Unknown = -1
    }

    public enum BigCOption
    {
        NoBigC = 0,
        BigC = 1,
        GroupBigC = 2,
        Unknown = -1
    }

    public enum AsicPortType
    {
        OKY = 0,
        TG,
        IO
    }

    public enum AsicPortModeType
    {
        [Description("Input")]
        Input = 0,
        [Description("Output")]
        Output,
        [Description("I/O")]
        InOut
    }

    /// <summary>
    /// Unknown is 0, so a default value means no group.
    /// </summary>
    internal enum ChipGroup { Unknown = 0, NY4, NY5, NY6, VALRATRA, NY8A, TELTENIX, NY9, NX1 }

    public enum ChipGeneration
    {
        /// <summary>
        /// The values start at 1, so 0 is not a named generation.
        /// </summary>
        FIRST = 1,
        SECOND,
        THIRD,
        FOURTH,
        FIFTH
    }
}
