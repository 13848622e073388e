using System.ComponentModel;

namespace Quaneno.QCode
{
    internal enum ChipGroup
    {
        /// <summary>
        /// Zero marks an undetermined chip and has no description.
        /// </summary>
        UNKNOWN = 0,
        /// <summary>
        /// No group given: the same value as UNKNOWN.
        /// </summary>
        NIL = UNKNOWN,
        /// <summary>
        /// Values are numeric codes: the upper nibble follows the series digit, for example 0x5000
        /// for NY5, 0xA000 for NX1.
        /// </summary>
        [Description("NY4Axxxx")]
        NY4AX = 0x4000,
        [Description("NY4Bxxxx")]
        NY4BX = 0x4001,
        [Description("NY5AxxxA")]
        NY5AA = 0x5000,
        [Description("NY5AxxxB")]
        NY5AB = 0x5004,
        [Description("NY5Bxxxx")]
        NY5BX = 0x5001,
        [Description("NY5Cxxxx")]
        NY5CX = 0x5002,
        [Description("NY5PxxxB / NY5PxxxJ")]
        NY5PJ = 0x5006,
        /// <summary>
        /// Several members share one description, so turning a description back into a member is
        /// ambiguous for them.
        /// </summary>
        [Description("NY5Cxxxx")]
        NY5CX_2 = 0x5003,
        [Description("NY5PxxxB / NY5PxxxJ")]
        NY5PJ_2 = 0x500A,
        /// <summary>
        /// Has no description, so it has no display text.
        /// </summary>
        NY5PJ_3 = 0x500B,
        [Description("NY5DxxxA")]
        NY5DA = 0x5007,
        [Description("NY5ExxxA")]
        NY5EA = 0x5008,
        [Description("NY5FxxxA")]
        NY5FA = 0x5009,
        [Description("NY5P1K0J / NY5P1K2J")]
        NY5PJ_4 = 0x5005,
        [Description("NY6Axxxx")]
        NY6AX = 0x6000,
        [Description("NY6Bxxxx")]
        NY6BX = 0x6001,
        [Description("NY6Cxxxx")]
        NY6CX = 0x6002,
        [Description("NY7Axxxx")]
        NY7AX = 0x7000,
        [Description("NY7Bxxxx")]
        NY7BX = 0x7001,
        [Description("NY7Cxxxx")]
        NY7CX = 0x7002,
        [Description("NY9TxxxA")]
        NY9TA = 0x9000,
        [Description("NX1xxxx")]
        NX1 = 0xA000,
        // Names the chip compilers (068-072) and the editor (076) use.
        B2 = 40961,
        BM85ICYA = 40962,
        ChipDM2 = 40963,
        ChipNY6 = 40964,
        ChipVALRATRA = 40965,
        Cx0x = 40966,
        F2xxx = 40967,
        F5xxx = 40968,
        GB_GBC = 40969,
        ICVL = 40970,
        M73 = 40971,
        M75 = 40972,
        ME = 40973,
        Middle = 40974,
        Middle2 = 40975,
        Middle3 = 40976,
        ML6200 = 40977,
        ML6300 = 40978,
        MM5 = 40979,
        N64 = 40980,
        None = 40981,
        NSE16 = 40982,
        NY1A = 40983,
        NY1LSD = 40984,
        NY1LSE = 40985,
        NY1LSF = 40986,
        NY1LSG = 40987,
        NY1LSH = 40988,
        NY2 = 40989,
        NY200 = 40990,
        NY3 = 40991,
        NY3230 = 40992,
        NY4 = 40993,
        NY4A = 40994,
        NY4B = 40995,
        NY4BC = 40996,
        NY4Group = 40997,
        NY5 = 40998,
        NY5A = 40999,
        NY5B = 41000,
        NY5C = 41001,
        NY5C2 = 41002,
        NY5C3_A = 41003,
        NY5C3_B = 41004,
        NY5C3_C = 41005,
        NY5C3_D = 41006,
        NY5C640 = 41007,
        NY5E = 41008,
        NY5PC = 41009,
        NY6A = 41010,
        NY6B = 41011,
        NY6C = 41012,
        NY7A = 41013,
        NY7B = 41014,
        NY7C = 41015,
        NY7GO = 41016,
        NY7P = 41017,
        NY7V = 41018,
        NY8 = 41019,
        OTPROM = 41020,
        PMC94 = 41021,
        PMC94L = 41022,
        PMC95 = 41023,
        PMS15xx = 41024,
        PMS15xx_Revised = 41025,
        PMS16xx = 41026,
        QCI33 = 41027,
        Rx = 41028,
        Series2 = 41029,
        SeriesAzoth200 = 41030,
        SeriesAzoth250 = 41031,
        Sn20c04 = 41032,
        V7 = 41033,
        VALRATRA = 41034,
        WB57F4 = 41035,
        Y2 = 41036,
        NY5A_B = NY5AB,
        NY5PJ2 = NY5PJ_2,
        NY5PJ3 = NY5PJ_3,
    }
}
