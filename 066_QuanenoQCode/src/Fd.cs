/*
 * Lists pulse-output drive settings. The first ten members carry QcText tags such as "1/2d" and
 * "1/2s" and take implicit values 0 to 9. NOT_SET is 10, and the untagged names after it continue
 * upward from 11.
 */
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode
{
    /// <summary>
    /// パルス出力の駆動能力
    /// </summary>
    public enum Fd
    {
        [QcText("1/2d")]
        DRIVE_1_2,
        [QcText("3/4d")]
        DRIVE_3_4,
        [QcText("1/2s")]
        SINK_1_2,
        [QcText("3/4s")]
        SINK_3_4,
        /// <summary>
        /// Values do not follow the fraction's size: DRIVE_1_4 is 4, above SINK_3_4 at 3.
        /// </summary>
        [QcText("1/4d")]
        DRIVE_1_4,
        [QcText("1/4s")]
        SINK_1_4,
        [QcText("3/8d")]
        DRIVE_3_8,
        [QcText("3/8s")]
        SINK_3_8,
        [QcText("5/8d")]
        DRIVE_5_8,
        [QcText("5/8s")]
        SINK_5_8,
        /// <summary>
        /// NOT_SET is 10, so default(Fd) is DRIVE_1_2 (0), not NOT_SET.
        /// </summary>
        NOT_SET,
        // Names the chip compilers (068-072) and the editor (076) use.
        _10K,
        _1X,
        _4X,
        BiDirectional33V,
        BiDirectionalHigh,
        BiDirectionalLow,
        BiDirectionalMedium,
        FD0_4,
        FD0_8,
        Fd1,
        FD1_2,
        FD1_6,
        Fd2,
        FD2_0,
        FD2_5,
        FD3_2,
        FD3_6,
        FD4_0,
        FD4_5,
        Hz87500,
        inHighLevel109,
        inHighLevel115,
        inHighLevel127,
        inHighLevel154,
        inHighLevel193,
        inLowLevel052,
        inLowLevel065,
        inLowLevel079,
        inLowLevel087,
        inLowLevel091,
        Input33V,
        InputHigh,
        M1,
        M2,
        M3,
        M4,
        /// <summary>
        /// None is a separate value from NOT_SET.
        /// </summary>
        None,
        Normal,
        Output33V,
        OutputHigh,
        OutputLow,
        OutputMedium,
        Unused,
    }
}
