using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode
{
    /// <summary>
    /// PWM LED に送るデータの仕様について指定します。
    /// </summary>
    internal enum ColorOrder
    {
        /// <summary>赤 (R)、緑 (G)、青 (B) の順にデータを出力します。</summary>
        [QcText("RGB")]
        RGB = 0,
        /// <summary>赤 (R)、青 (B)、緑 (G) の順にデータを出力します。</summary>
        [QcText("RBG")]
        RBG = 1,
        /// <summary>緑 (G)、赤 (R)、青 (B) の順にデータを出力します。</summary>
        [QcText("GRB")]
        GRB = 2,
        /// <summary>緑 (G)、青 (B)、赤 (R) の順にデータを出力します。</summary>
        [QcText("GBR")]
        GBR = 3,
        /// <summary>青 (B)、赤 (R)、緑 (G) の順にデータを出力します。</summary>
        [QcText("BRG")]
        BRG = 4,
        /// <summary>青 (B)、緑 (G)、赤 (R) の順にデータを出力します。</summary>
        [QcText("BGR")]
        BGR = 5,
    }
}
