/*
 * Patch settings as integers. The four node-patch members take 0 to 3 and show octave ranges
 * through Description. The tool names take 4 to 51 in one unbroken run, and each shows its own
 * name as text. No two names share a value, so every name converts to a distinct integer and back
 * again.
 */
using System.ComponentModel;

namespace Quaneno.Core
{
    public enum PatchSettingType
    {
        /// <summary>
        /// Node_16_Patch is 0, and no member stands for not set, so default(PatchSettingType) and
        /// any field never assigned read as this member.
        /// </summary>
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
        /// <summary>
        /// Oct_2_6 (13) is a different value from Node_16_Patch (0), even though that member's text
        /// names the same octave span. The same holds for Oct_2_7 (14) against Node_8_Patch (1) and
        /// for Oct_3_8 (15) against Node_8_Patch_Double (2). An equality test between any of these
        /// pairs is false.
        /// </summary>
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
        Up = 23,
        [Description("Advance")]
        Advance = 24,
        [Description("ChineseSu")]
        ChineseSu = 25,
        [Description("Coupling")]
        Coupling = 26,
        [Description("Custom")]
        Custom = 27,
        [Description("Default")]
        Default = 28,
        [Description("DisableFilter")]
        DisableFilter = 29,
        [Description("DynamicPatch")]
        DynamicPatch = 30,
        [Description("Exp")]
        Exp = 31,
        [Description("Fixed")]
        Fixed = 32,
        [Description("Internal_Positive")]
        Internal_Positive = 33,
        [Description("Music")]
        Music = 34,
        [Description("NoneSetting")]
        NoneSetting = 35,
        [Description("Normal")]
        Normal = 36,
        [Description("Nothing")]
        Nothing = 37,
        [Description("Off")]
        Off = 38,
        [Description("On")]
        On = 39,
        [Description("One")]
        One = 40,
        [Description("P1P2")]
        P1P2 = 41,
        [Description("PERCUSSION")]
        PERCUSSION = 42,
        [Description("Patch2")]
        Patch2 = 43,
        [Description("Single")]
        Single = 44,
        [Description("Standard")]
        Standard = 45,
        [Description("Tone1")]
        Tone1 = 46,
        /// <summary>
        /// _6Octave (47), _7Octave (48), _8Octave (49) and octave7 (50) are four separate values,
        /// so octave7 does not equal _7Octave.
        /// </summary>
        [Description("_6Octave")]
        _6Octave = 47,
        [Description("_7Octave")]
        _7Octave = 48,
        [Description("_8Octave")]
        _8Octave = 49,
        [Description("octave7")]
        octave7 = 50,
        /// <summary>
        /// timbre16 at 51 is the highest value. Casting any larger integer to this type gives a
        /// value with no name, whose ToString is just its digits.
        /// </summary>
        [Description("timbre16")]
        timbre16 = 51
    }
}
