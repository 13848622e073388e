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
        Node_4_Patch,

        // Names the tools use: one that respells or restates a member above shares its value.
        [Description("Alto")]
        Alto = 4,
        [Description("Down")]
        Down = 5,
        [Description("Dual8")]
        Dual8 = 6,
        [Description("Higher")]
        Higher = 7,
        [Description("Length2_Duty2__or__Length3_Duty1")]
        Length2_Duty2__or__Length3_Duty1 = 8,
        [Description("Lower")]
        Lower = 9,
        [Description("Multiple")]
        Multiple = 10,
        [Description("New")]
        New = 11,
        [Description("None")]
        None = 12,
        [Description("Oct_2_6")]
        Oct_2_6 = 13,
        [Description("Oct_2_7")]
        Oct_2_7 = 14,
        [Description("Oct_3_8")]
        Oct_3_8 = 15,
        [Description("Old")]
        Old = 16,
        [Description("Patch")]
        Patch = 17,
        [Description("ProviderFactor")]
        ProviderFactor = 18,
        [Description("Setting")]
        Setting = 19,
        [Description("Signle16")]
        Signle16 = 20,
        [Description("StackFactor")]
        StackFactor = 21,
        [Description("TransactionFactor")]
        TransactionFactor = 22,
        [Description("Up")]
        Up = 23
    }
}
