/*
 * Sets the infrared bit mode. NOT_SET is 0 and the default, and BIT4 to BIT16 follow at 1 to 4
 * with QcText "4", "8", "12" and "16". The untagged names after them take implicit values from 5
 * on. The tail is a set of alternative spellings, each equal to one of the four bit modes and
 * tagged with the same text.
 */
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode
{
    internal enum IrBit
    {
        /// <summary>
        /// NOT_SET has no QcText tag.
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
        // Names the chip compilers (068-072) and the editor (076) use.
        _0D8D,
        /// <summary>
        /// Bit13 and the other untagged names here are new values, not spellings of the bit modes:
        /// Bit13 is 6, and Bit5 is 13, unrelated to BIT4.
        /// </summary>
        Bit13,
        Bit2,
        Bit28,
        Bit3,
        Bit36,
        Bit40,
        Bit44,
        Bit5,
        Data8,
        Eight,
        FourBytes,
        High,
        I_None,
        In1,
        NA,
        OneByte,
        S1_7_56,
        S2_12_112,
        S2_14_56,
        S2_28_115,
        ThreeBytes,
        TwoBytes,
        [QcText("12")] _12_Bit = BIT12,
        [QcText("12")] _12Bit = BIT12,
        [QcText("12")] _12bit = BIT12,
        [QcText("12")] _12Bits = BIT12,
        [QcText("16")] _16_Bit = BIT16,
        [QcText("16")] _16Bit = BIT16,
        [QcText("16")] _16bit = BIT16,
        [QcText("16")] _16Bits = BIT16,
        [QcText("4")] _4_Bit = BIT4,
        [QcText("4")] _4Bit = BIT4,
        [QcText("4")] _4bit = BIT4,
        [QcText("4")] _4Bits = BIT4,
        [QcText("8")] _8_Bit = BIT8,
        [QcText("8")] _8Bit = BIT8,
        [QcText("8")] _8bit = BIT8,
        [QcText("8")] _8Bits = BIT8,
        [QcText("12")] B12Bit = BIT12,
        [QcText("16")] B16Bit = BIT16,
        [QcText("4")] B4Bit = BIT4,
        [QcText("8")] B8Bit = BIT8,
        [QcText("12")] bit12 = BIT12,
        [QcText("16")] bit16 = BIT16,
        /// <summary>
        /// Bit4 and BIT4 are distinct names because case counts, yet Bit4 takes BIT4's value 1.
        /// Bit5 in the block above is the separate value 13.
        /// </summary>
        [QcText("4")] Bit4 = BIT4,
        [QcText("4")] bit4 = BIT4,
        [QcText("8")] bit8 = BIT8,
        [QcText("12")] Bits12 = BIT12,
        [QcText("16")] Bits16 = BIT16,
        [QcText("4")] Bits4 = BIT4,
        [QcText("8")] Bits8 = BIT8,
        [QcText("12")] IrBit12 = BIT12,
        [QcText("16")] IrBit16 = BIT16,
        [QcText("4")] IrBit4 = BIT4,
        [QcText("8")] IrBit8 = BIT8,
    }
}
