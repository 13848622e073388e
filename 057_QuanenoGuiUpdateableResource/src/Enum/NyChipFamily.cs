/*
 * Lists chip families with display descriptions. Unknown is 0xff, so the default value 0 matches
 * no member.
 */
using DescriptionNode = System.ComponentModel.DescriptionAttribute;

namespace Quaneno.Gui.UpdateableResource.Enum
{
    public enum NyChipFamily
    {
        [DescriptionNode("Unknown")]
        Unknown = 0xff,

        [DescriptionNode("NX1EF")]
        NX1EF = 0xA1
    }
}
