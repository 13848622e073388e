/*
 * Lists interface kinds; UART, the only member, has the value 0.
 */
using DescriptionNode = System.ComponentModel.DescriptionAttribute;

namespace Quaneno.Gui.UpdateableResource.Enum
{
    public enum InterfaceType
    {
        [DescriptionNode("UART")]
        UART
    }
}
