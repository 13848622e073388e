/*
 * Names the memory kinds with display descriptions. UnKnow is -1, so the type's default value 0 is
 * EmbeddedFlash.
 */
using DescriptionNode = System.ComponentModel.DescriptionAttribute;

namespace Quaneno.Gui.UpdateableResource.Enum
{
    public enum IAPMemoryType
    {
        [DescriptionNode("UnKnow")]
        UnKnow = -1,
        [DescriptionNode("Embedded Flash")]
        EmbeddedFlash = 0,
        [DescriptionNode("SPI Flash")]
        SPIFlash = 1
    }
}
