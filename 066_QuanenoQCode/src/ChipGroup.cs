/*
 * Identifies chip families by numeric code. The described codes are grouped by their leading hex
 * digit: 0x4xxx for the NY4 names, 0x5000 to 0x500B for the NY5 variants, up to 0x9000 for NY9TA
 * and 0xA000 for NX1. Each carries a Description giving part-number patterns. The second block of
 * names runs upward from 40961, one past NX1's 0xA000 (40960), so it does not collide with any
 * described code. The last three lines reuse earlier values.
 */
using System.ComponentModel;

namespace Quaneno.QCode
{
    internal enum ChipGroup
    {
        /// <summary>
        /// Zero is the default of an unassigned ChipGroup, so such a value reads as UNKNOWN, which
        /// is the same value as NIL.
        /// </summary>
        UNKNOWN = 0,
        /// <summary>
        /// No group given: the same value as UNKNOWN.
        /// </summary>
        NIL = UNKNOWN,
        [Description("NY4Axxxx")]
        NY4AX = 0x4000,
        [Description("NY4Bxxxx / NY4Pxxxx / Ny4Pxxxx")]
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
        /// NY5CX_2 has the same Description as NY5CX but keeps its own value (0x5003 against
        /// 0x5002), so a comparison of values tells the two apart.
        /// </summary>
        [Description("NY5Cxxxx")]
        NY5CX_2 = 0x5003,
        [Description("NY5PxxxB / NY5PxxxJ")]
        NY5PJ_2 = 0x500A,
        /// <summary>
        /// NY5PJ_3 (0x500B) has no Description, unlike NY5PJ and NY5PJ_2, which share the text
        /// "NY5PxxxB / NY5PxxxJ".
        /// </summary>
        NY5PJ_3 = 0x500B,
        [Description("NY5DxxxA")]
        NY5DA = 0x5007,
        [Description("NY5ExxxA")]
        NY5EA = 0x5008,
        [Description("NY5FxxxA")]
        NY5FA = 0x5009,
        /// <summary>
        /// NY5PJ_4 is declared out of numeric order: its value 0x5005 falls between NY5AB (0x5004)
        /// and NY5PJ (0x5006).
        /// </summary>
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
        MA0005xC = 40973,
        MA0005xD = 40974,
        MA0006xD = 40975,
        ME = 40976,
        Middle = 40977,
        Middle2 = 40978,
        Middle3 = 40979,
        ML6200 = 40980,
        ML6300 = 40981,
        MM5 = 40982,
        N64 = 40983,
        /// <summary>
        /// None here is 40984, not 0, so it is neither UNKNOWN nor NIL and not the default value.
        /// </summary>
        None = 40984,
        NSE16 = 40985,
        NY1A = 40986,
        NY1LSD = 40987,
        NY1LSE = 40988,
        NY1LSF = 40989,
        NY1LSG = 40990,
        NY1LSH = 40991,
        NY2 = 40992,
        NY200 = 40993,
        NY3 = 40994,
        NY3230 = 40995,
        NY4 = 40996,
        NY4A = 40997,
        NY4B = 40998,
        NY4BC = 40999,
        NY4Group = 41000,
        NY5 = 41001,
        NY5A = 41002,
        NY5B = 41003,
        NY5C = 41004,
        NY5C2 = 41005,
        NY5C3_A = 41006,
        NY5C3_B = 41007,
        NY5C3_C = 41008,
        NY5C3_D = 41009,
        NY5C640 = 41010,
        NY5E = 41011,
        NY5PC = 41012,
        NY6A = 41013,
        NY6B = 41014,
        NY6C = 41015,
        NY7A = 41016,
        NY7B = 41017,
        NY7C = 41018,
        NY7GO = 41019,
        NY7P = 41020,
        NY7V = 41021,
        NY8 = 41022,
        OTPROM = 41023,
        PMC94 = 41024,
        PMC94L = 41025,
        PMC95 = 41026,
        PMS15xx = 41027,
        PMS15xx_Revised = 41028,
        PMS16xx = 41029,
        QCI33 = 41030,
        Rx = 41031,
        Series2 = 41032,
        SeriesAzoth200 = 41033,
        SeriesAzoth250 = 41034,
        Sn20c04 = 41035,
        V7 = 41036,
        VALRATRA = 41037,
        WB57F4 = 41038,
        Y2 = 41039,
        Alita = 41040,
        CA45 = 41041,
        C_2048by1536_20MHz = 41042,
        G82JNS8872 = 41043,
        MelodyDatabase = 41044,
        NX20480 = 41045,
        NY45B052 = 41046,
        NY45M022 = 41047,
        NY45O022 = 41048,
        NY45O022_a = 41049,
        NY45P022 = 41050,
        NY45S022V = 41051,
        _TG05A20K8_NY5A = 41052,
        /// <summary>
        /// NY5A_B is NY5AB (0x5004) under a second name, with the same Description repeated on its
        /// own field.
        /// </summary>
        [Description("NY5AxxxB")] NY5A_B = NY5AB,
        [Description("NY5PxxxB / NY5PxxxJ")] NY5PJ2 = NY5PJ_2,
        /// <summary>
        /// NY5PJ3 is the same value as NY5PJ_3 (0x500B) and, like it, has no Description.
        /// </summary>
        NY5PJ3 = NY5PJ_3,
    }
}
