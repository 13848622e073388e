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
        // Names the chip compilers (068-072) and the editor (076) use.
        Bit12,
        Bit5,
        Bit6,
        Bit7,
        Crc0,
        Crc1,
        Crc2,
        Crc3,
        Crc4,
        Csum2,
        Half,
        OneByte,
        [QcText("4bit")] Bit4 = BIT4,
        [QcText("8bit")] Bit8 = BIT8,
        [QcText("2bit")] crc2bits = BIT2,
        [QcText("4bit")] crc4bits = BIT4,
        [QcText("8bit")] crc8bits = BIT8,
        [QcText("disable")] Disable = DISABLE,
        [QcText("disable")] None = DISABLE,
    }
}
