namespace Quaneno.Core
{
    /// <summary>
    /// DISABLE is 0x80, separate from the access modes at 0 to 2.
    /// </summary>
    public enum SpiAccessMode
    {
        SINGLE = 0x0000,
        DUAL = 0x0001,
        QUAD = 0x0002,
        DISABLE = 0x0080,
        UNKNOWN = -1,
        SPI3_0 = 129
    }
}
