using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode
{
    internal enum IrBit
    {
        /// <summary>
        /// Zero value with no script text, so a default field reads as unset rather than 4 bits.
        /// </summary>
        NOT_SET,

        /// <summary>4bit モードに設定されます。</summary>
        [QcText("4")]
        BIT4,

        /// <summary>8bit モードに設定されます。</summary>
        [QcText("8")]
        BIT8,

        /// <summary>12bit モードに設定されます。</summary>
        [QcText("12")]
        BIT12,

        /// <summary>16bit モードに設定されます。</summary>
        [QcText("16")]
        BIT16,
    }
}
