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
        SPI3_0 = 129,

        // Names the tools use: one that respells or restates a member above shares its value.
        Common = 0x82,
        Gpio = 0x83,
        Ignore = 0x84,
        Normal = 0x85,
        Quad = QUAD,
        Single = SINGLE,
        _11MHz = 0x86,
        _14_7MHz = 0x87,
        _14_7MHz_DCS = 0x88,
        中断式DMA = 0x89
    }
}
