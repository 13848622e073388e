using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode
{
    /// <summary>
    /// CRC の有無を設定します。
    /// </summary>
    internal enum IrCrc
    {
        /// <summary>CRC を出力しません。</summary>
        [QcText("disable")]
        DISABLE,

        /// <summary>2bit 出力の CRC を出力します。</summary>
        [QcText("2bit")]
        BIT2,

        /// <summary>4bit 出力の CRC を出力します。</summary>
        [QcText("4bit")]
        BIT4,

        /// <summary>8bit 出力の CRC を出力します。</summary>
        [QcText("8bit")]
        BIT8,
    }
}
