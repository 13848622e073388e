/*
 * Enumerates audio formats, with UnKnow at 0 as the type's default value.
 */
using DescriptionNode = System.ComponentModel.DescriptionAttribute;

namespace Quaneno.Gui.UpdateableResource.Enum
{
    public enum AudioType
    {
        UnKnow = 0,
        Wave = 1,
        Mp3 = 2,
        Telrevan = 3,
        Nyw = 4
    }
}
