namespace Quaneno.Tool.IO.HEX
{
    /// <summary>
    /// Named byte masks that the Elan register rules pass to the masked write.
    /// </summary>
    internal static class HexDictionary
    {
        internal const byte HEX_08 = 0x08;
        internal const byte HEX_2F = 0x2F;
        internal const byte HEX_37 = 0x37;
        internal const byte HEX_AF = 0xAF;
        internal const byte HEX_F0 = 0xF0;
        internal const byte HEX_F8 = 0xF8;
    }
}
