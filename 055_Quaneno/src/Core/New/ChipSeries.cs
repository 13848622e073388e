/*
 * Enumerates chip series with explicit hexadecimal values grouped in blocks of 0x1000, where the
 * upper digit matches the family number in the names and variants count upward inside each block.
 */
namespace Quaneno.Core.New
{
    public enum ChipSeries
    {
        NY1AA = 0x1000,
        NY1BA = 0x1001,
        NY1AB = 0x1002,
        NY1BB = 0x1003,

        NY2AA = 0x2000,
        NY2BA = 0x2001,
        NY2CA = 0x2002,
        NY2DA = 0x2003,

        // NY3:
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
        NY3BC = 0x300B,

        /// <summary>
        /// 0x300C is skipped, so casting that number to ChipSeries gives a value with no name.
        /// </summary>
        NY3LA = 0x300D,
        NY3MA = 0x300E,
        NY3WA_BIT4 = 0x300F,
        NY3WA_BIT5 = 0x3010,
        NY3CC = 0x3011,
        NY3DC = 0x3012,

        // NY4:
        NY4AA = 0x4000,
        NY4BA = 0x4001,
        NY4AB = 0x4002,
        NY4BB = 0x4003,
        NY4BC = 0x4004,

        // NY5:
        NY5AA = 0x5000,
        NY5BA = 0x5001,
        NY5CA = 0x5002,
        NY5CA_2 = 0x5003,

        NY5AB = 0x5004,
        NY5BB = 0x5005,
        NY5CB = 0x5006,
        NY5CB_2 = 0x5007,

        NY5CC = 0x5008,

        //  NY6:
        NY6AA = 0x6000,
        NY6BA = 0x6001,
        NY6CA = 0x6002,

        NY7AA = 0x7000,
        NY7BA = 0x7001,
        NY7CA = 0x7002,

        //NY8 Family:
        NY8AA = 0x8000,
        NY8BA = 0x8001,
        NY8CA = 0x8002,

        /// <summary>
        /// NY8AB starts at 0x8004 because 0x8003 belongs to NY8LA further down; values inside a
        /// block need not follow declaration order.
        /// </summary>
        NY8AB = 0x8004,
        NY8AC = 0x8005,

        // TELTENIX
        NY8LA = 0x8003,

        //NY9 Family:
        NY9TA = 0x9000,
        NY9UA = 0x9001,
        NY9UB = 0x9002,

        //NXP Series
        NXP = 0xA000,

        // Serial flash
        SPI_VALRATRA = 0xE000,
        SPI_NY6 = 0xE001,
        SPI_NXP = 0xE002,

        /// <summary>
        /// UNKNOWN is zero, so a default-initialised ChipSeries or a cast of 0 reads as UNKNOWN.
        /// </summary>
        UNKNOWN = 0x0,

        // Names the tools use: one that respells or restates a member above shares its value.
        NXP_4096 = 0xA001,
        NY2 = 0x2004,
        Ny3B = 0x3013,
        Ny3Bm = 0x3014,
        Ny3PBNp = 0x3015,
        /// <summary>
        /// 0x10000 lies outside every 0x1000-wide family block above.
        /// </summary>
        VmusicIC_or_RIP = 0x10000
    }
}
