using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// Ohm4 is 0, Ohm8 1 and Ohm16 2. The Unknown label is not in English.
    /// </summary>
    public enum SpeakerImpedance
    {
        [Description("4 Ohm")]
        Ohm4,
        [Description("8 Ohm")]
        Ohm8,
        [Description("16 Ohm")]
        Ohm16,
        [Description("不明")]
        Unknown = -1,

        // Names the tools use: one that respells or restates a member above shares its value.
        [Description("Impedance10")]
        Impedance10 = 3,
        [Description("Impedance15")]
        Impedance15 = 4,
        [Description("Impedance5")]
        Impedance5 = 5,
        [Description("Ohm_2")]
        Ohm_2 = 6,
        Ohm_4 = Ohm4,
        Ohm_8 = Ohm8,
        UNKNOWN = Unknown,
        [Description("Undefinition")]
        Undefinition = 7
    }
}
