using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode
{
    /// <summary>
    /// マクロの呼出し方を指します (インライン展開 / サブルーチンコール)。
    /// </summary>
    internal enum ExpansionType
    {
        /// <summary>
        /// サブルーチンとしてコードを生成します。
        /// </summary>
        CALL_TYPE,

        /// <summary>
        /// インライン展開コードを生成します。
        /// </summary>
        MACRO_TYPE,
        // Names the chip compilers (068-072) and the editor (076) use.
        CODE_SNIPPET,
        Inline,
        METHOD,
        Macro = MACRO_TYPE,
        macro = MACRO_TYPE,
    }
}
