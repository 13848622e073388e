using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode
{
    /// <summary>
    /// Members rely on implicit numbering from zero, so adding one before UNKNOWN shifts its value.
    /// </summary>
    internal enum ExtAmpShutdown
    {
        /// <summary>外部アンプを L で有効化します。</summary>
        [QcText("Active_Low")]
        ACTIVE_LOW,

        /// <summary>外部アンプを H で有効化します。</summary>
        [QcText("Active_High")]
        ACTIVE_HIGH,

        /// <summary>外部アンプの有効レベルが未指定であることを示します。</summary>
        UNKNOWN
    }
}
