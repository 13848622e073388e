/*
 * Names reset-pin resistor settings. PULL_HIGH to NY4_PULL_HIGH_WEAK take 0 to 4 with QcText tags,
 * NOT_SET is 5, and untagged names follow from 6. default(ResetMode) is therefore PULL_HIGH, not
 * NOT_SET.
 */
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode
{
    internal enum ResetMode
    {
        /// <summary>リセット端子の内部プルアップ抵抗を接続します。</summary>
        [QcText("pull-high")]
        PULL_HIGH,

        /// <summary>リセット端子の内部プルダウン抵抗を接続します。</summary>
        [QcText("pull-low")]
        PULL_LOW,

        /// <summary>リセット端子の内部抵抗を解除します。</summary>
        [QcText("floating")]
        FLOATING,

        /// <summary>リセット端子の強プルアップを設定します。</summary>
        [QcText("p:s")]
        NY4_PULL_HIGH_STRONG,

        /// <summary>リセット端子の弱プルアップを設定します。</summary>
        [QcText("p:w")]
        NY4_PULL_HIGH_WEAK,

        NOT_SET,
        // Names the chip compilers (068-072) and the editor (076) use.
        Both,
        DirectResetLowForPFunction,
        DirectResetLowPFunctionPullHigh100K,
        DirectResetLowPFunctionPullHigh20K,
        Disable,
        LowActive,
        Negative,
        NegativeOsc,
        Normal,
        P14,
        P15,
        PA7_External_RESET,
        PinReset,
        /// <summary>
        /// Pull is a value of its own, not PULL_HIGH or PULL_LOW.
        /// </summary>
        Pull,
        R2V8,
        Rst,
        RSTB_POWER,
        Unspecified,
        /// <summary>
        /// PH and RESET_PULLDN equal PULL_HIGH and PULL_LOW and repeat their tags.
        /// </summary>
        [QcText("pull-high")] PH = PULL_HIGH,
        [QcText("pull-low")] RESET_PULLDN = PULL_LOW,
    }
}
