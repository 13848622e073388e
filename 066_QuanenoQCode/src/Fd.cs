using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode
{
    /// <summary>
    /// パルス出力の駆動能力
    /// </summary>
    public enum Fd
    {
        /// <summary>
        /// The suffix "d" marks drive and "s" sink; order is not by strength, so numeric comparison
        /// gives no ranking.
        /// </summary>
        [QcText("1/2d")]
        DRIVE_1_2,
        [QcText("3/4d")]
        DRIVE_3_4,
        [QcText("1/2s")]
        SINK_1_2,
        [QcText("3/4s")]
        SINK_3_4,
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
        /// Has no script text, so it cannot be written in a script.
        /// </summary>
        NOT_SET
    }
}
