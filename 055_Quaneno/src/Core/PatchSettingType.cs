using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// The values are implicit, from 0 to 3. Each label gives the node count and the octave span.
    /// </summary>
    public enum PatchSettingType
    {
        [Description("16 Node Patch (Oct. 2 ~ 6)")]
        Node_16_Patch,
        [Description("8 Node Patch (Oct. 2 ~ 7)")]
        Node_8_Patch,
        [Description("8 Node Patch (Oct. 3 ~ 8)")]
        Node_8_Patch_Double,
        [Description("4 Node Patch (Oct. 2 ~ 8)")]
        Node_4_Patch
    }
}
