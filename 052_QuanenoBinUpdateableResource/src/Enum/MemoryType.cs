/*
 * Names the two memory kinds, with their display text held in Description attributes.
 */
namespace Quaneno.Bin.UpdateableResource.Enum
{
    using System.ComponentModel;

    public enum MemoryType
    {
        [Description("Embedded Flash")]
        EmbeddedFlash = 0,

        [Description("SPI Flash")]
        SPIFlash = 1
    }
}
