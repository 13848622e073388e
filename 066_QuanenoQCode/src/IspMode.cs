using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode
{
    /// <summary>
    /// ISP を動作させるかどうか設定します。
    /// </summary>
    internal enum IspMode
    {
        /// <summary>ISP 機能を有効にしません。</summary>
        [QcText("Disable")]
        DISABLE,

        /// <summary>ISP 機能を使用します。</summary>
        [QcText("UART")]
        UART,
    }
}
