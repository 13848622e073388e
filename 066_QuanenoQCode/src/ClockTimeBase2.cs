using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode
{
    /// <summary>
    /// クロックの基準時間を指します。
    /// </summary>
    internal enum ClockTimeBase2
    {
        /// <summary>クロックの基準時間が 4 s (秒) に設定されます。</summary>
        [QcText("4s")]
        TIMEBASE_4S,
        /// <summary>クロックの基準時間が 0.5 s (秒) に設定されます。</summary>
        [QcText("0.5s")]
        TIMEBASE_0_5S,

        /// <summary>
        /// Has no script text and sorts after the real settings; it marks an unset value.
        /// </summary>
        UNKNOWN,
        // Names the chip compilers (068-072) and the editor (076) use.
        _1,
        Base2,
        Use1K,
    }
}
