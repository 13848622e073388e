using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode
{
    /// <summary>
    /// クロックの基準時間を指します。
    /// </summary>
    internal enum ClockTimeBase
    {
        /// <summary>クロックの基準時間がまだ決まっていない状態を示します。</summary>
        NOT_SET = 4097,

        /// <summary>クロックの基準時間が 0.0625 ms に設定されます。</summary>
        [QcText("0.0625ms")]
        TIMEBASE_0_0625 = 62,
        /// <summary>クロックの基準時間が 0.064 ms に設定されます。</summary>
        [QcText("0.064ms")]
        TIMEBASE_0_064 = 64,
        /// <summary>クロックの基準時間が 0.125 ms に設定されます。</summary>
        [QcText("0.125ms")]
        TIMEBASE_0_125 = 125,
        /// <summary>クロックの基準時間が 0.128 ms に設定されます。</summary>
        [QcText("0.128ms")]
        TIMEBASE_0_128 = 128,
        /// <summary>クロックの基準時間が 0.25 ms に設定されます。</summary>
        [QcText("0.25ms")]
        TIMEBASE_0_250 = 250,
        /// <summary>クロックの基準時間が 0.256 ms に設定されます。</summary>
        [QcText("0.256ms")]
        TIMEBASE_0_256 = 256,
        /// <summary>クロックの基準時間が 0.512 ms に設定されます。</summary>
        [QcText("0.512ms")]
        TIMEBASE_0_512 = 512,
        /// <summary>クロックの基準時間が 1 ms に設定されます。</summary>
        [QcText("1ms")]
        TIMEBASE_1_000 = 1000,
        /// <summary>クロックの基準時間が 1.024 ms に設定されます。</summary>
        [QcText("1.024ms")]
        TIMEBASE_1_024 = 1024,
        /// <summary>クロックの基準時間が 2.048 ms に設定されます。</summary>
        [QcText("2.048ms")]
        TIMEBASE_2_048 = 2048,
        /// <summary>クロックの基準時間が 4 ms に設定されます。</summary>
        [QcText("4ms")]
        TIMEBASE_4_000 = 4000,
        /// <summary>クロックの基準時間が 4.096 ms に設定されます。</summary>
        [QcText("4.096ms")]
        TIMEBASE_4_096 = 4096,
        // Names the chip compilers (068-072) and the editor (076) use.
        _4 = 4098,
        Use64k = 4099,
        [QcText("1.024ms")] Item1024 = TIMEBASE_1_024,
        [QcText("0.128ms")] Item128 = TIMEBASE_0_128,
        [QcText("0.256ms")] Item256 = TIMEBASE_0_256,
        [QcText("0.512ms")] Item512 = TIMEBASE_0_512,
        [QcText("0.128ms")] STBC_128 = TIMEBASE_0_128,
        [QcText("0.256ms")] STBC_256 = TIMEBASE_0_256,
        [QcText("0.128ms")] Us128 = TIMEBASE_0_128,
        [QcText("0.512ms")] Us512 = TIMEBASE_0_512,
    }
}
